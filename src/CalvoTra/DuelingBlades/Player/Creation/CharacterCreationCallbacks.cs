
/*
 * Relays server responses for name validation and character creation to subscribers through two
 * events, and each Broadcast method does nothing when no handler is attached.
 */
namespace CalvoTra.DuelingBlades.Player.Creation {
	public class CharacterCreationCallbacks : ICharacterCreationCallbacks {
		
		public event ReceivedValidateNameEvent OnValidateNameResponse;
		public event ReceivedCreateCharacterEvent OnCreateCharacterResponse; 
		
		public void BroadcastValidateNameResponse(ValidateNameResult validateNameResult) {
			if (OnValidateNameResponse != null) {
				OnValidateNameResponse(validateNameResult);
			}
		}

		public void BroadcastCreateCharacterResponse(CharacterCreationResult characterCreationResult) {
			if (OnCreateCharacterResponse != null) {
				OnCreateCharacterResponse(characterCreationResult);
			}
		}
	}
}
