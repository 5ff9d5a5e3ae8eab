/*
 * Character creation outcome: CREATED, which is the zero default, or one of four failures.
 */
namespace CalvoTra.DuelingBlades.Player.Creation
{
	public enum CharacterCreationResult
	{
		CREATED, INVALID_NAME, NAME_IS_USED, NO_FREE_SLOTS, FAILED
	}
}
