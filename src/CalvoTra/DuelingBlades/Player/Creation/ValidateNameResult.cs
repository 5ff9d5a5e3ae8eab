/*
 * Name check outcome: available, unavailable or failed.
 */
namespace CalvoTra.DuelingBlades.Player.Creation
{
	public enum ValidateNameResult
	{
		AVAILABLE, UNAVAILABLE, FAILED
	}
}
