/*
 * Handler type carrying a CharacterCreationResult for character creation replies.
 */
namespace CalvoTra.DuelingBlades.Player.Creation
{
	public delegate void ReceivedCreateCharacterEvent(CharacterCreationResult validateNameResult);
}
