/*
 * A loading task that builds the player's character model over two halves of progress. The first
 * half waits for CharacterGenerator to become ready; the second creates a generator for the player
 * and tracks its initialization. The generator's callback then generates the game object and
 * assigns it to the player.
 */
using UnityEngine;
using CalvoTra.UnityCommons.Util.Loading;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Creation;

namespace CalvoTra.DuelingBlades.LoadLevelUtility
{
	public class LoadCharacterTask : ILoadingTask, IProgressLoadingTask  {
		
		readonly GamePlayer player;
		
		DuelingBladesCharacterGenerator characterGenerator;
		DuelingBladesCharacterGeneratorFactory generatorFactory;
		
		string config;
		
		public LoadCharacterTask(GamePlayer player, DuelingBladesCharacterGeneratorFactory generatorFactory) {
			this.player = player;
			this.generatorFactory = generatorFactory;
		}
		
		// ILoadingTask
		public void Run ()
		{
			config = CharacterGenerator.GetCharacterAppearanceConfig(player);
		}
		
		// IProgressLoadingTask
		public float Progress {
			get {
				float progress = 0f;
				if(! CharacterGenerator.ReadyToUse) {
					progress = CharacterGenerator.IsReadyProgress;
				} else {
					if(characterGenerator == null) {
						// The generator is created lazily inside the Progress getter, the first
						// time it is read after CharacterGenerator is ready.
						characterGenerator = generatorFactory.CreateGenerator(player, OnGeneratorInitialized);
					}
					progress++;
					progress += characterGenerator.InitializedProgress; 
				}
				// Halving maps both phases onto 0 to 1; e.g. ready with initialization at 0.4
				// gives (1 + 0.4) / 2 = 0.7.
				return progress / 2F;
			}
		}
		
		private void OnGeneratorInitialized(BaseCharacterGenerator baseCharacterGenerator) { 
			// Uses the field set in the Progress getter, which holds the same generator that
			// invokes this callback.
			GameObject go = characterGenerator.Generate();
			player.CreatureGameObject = go;
		}
	}
}
