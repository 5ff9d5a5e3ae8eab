/*
 * Handler type carrying the ValidateNameResult of a name check.
 */
namespace CalvoTra.DuelingBlades.Player.Creation
{
	public delegate void ReceivedValidateNameEvent(ValidateNameResult validateNameResult);
}
