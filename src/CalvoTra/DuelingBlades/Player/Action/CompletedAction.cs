/*
 * Parameterless callback type signalling that an action has completed.
 */
namespace CalvoTra.DuelingBlades.Player.Action
{
	public delegate void CompletedAction();
}
