/*
 * Relays character creation replies; each Broadcast method takes the result type that its matching
 * event carries, name validation or creation.
 */
namespace CalvoTra.DuelingBlades.Player.Creation
{
	public interface ICharacterCreationCallbacks
	{
		event ReceivedValidateNameEvent OnValidateNameResponse;
		event ReceivedCreateCharacterEvent OnCreateCharacterResponse;

		void BroadcastValidateNameResponse(ValidateNameResult validateNameResult);
		void BroadcastCreateCharacterResponse(CharacterCreationResult characterCreationResult);
	}
}
