/*
 * A loading task that asks the generator factory for a character generator of a given gender and
 * class wearing a chosen set of render items. It reports progress until the generator's
 * initialization callback fires. Subclasses use the generator and gender after loading.
 */
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.UnityCommons.Util.Loading;
using System.Collections.Generic;

namespace CalvoTra.DuelingBlades.LoadLevelUtility
{
	public class LoadCharacterElementsTask : ILoadingTask, IProgressLoadingTask {
		protected readonly Gender Gender;
		/// <summary>
		/// The initial dictionary is replaced by the constructor argument, so the map the caller
		/// passes is the one actually loaded.
		/// </summary>
		private Dictionary<EquipSlot, RenderItem> ElementsToLoad = new Dictionary<EquipSlot, RenderItem>();
		protected readonly PlayerClass PlayerClass;
		
		readonly DuelingBladesCharacterGeneratorFactory CharacterGeneratorFactory;
		protected DuelingBladesCharacterGenerator characterGenerator;
		private bool isGeneratorInitailized;
		
		
		public LoadCharacterElementsTask(DuelingBladesCharacterGeneratorFactory characterGeneratorFactory, Gender gender, 
												PlayerClass playerClass,
												Dictionary<EquipSlot, RenderItem> elementsToLoad) {
			Gender = gender;
			ElementsToLoad = elementsToLoad;
			CharacterGeneratorFactory = characterGeneratorFactory;
			PlayerClass = playerClass;

		}
		// ILoadingTask
		public void Run ()
		{
			// The generator is created only when the task runs; before that, Progress is based on
			// zero.
			characterGenerator = CharacterGeneratorFactory.CreateGenerator(Gender, PlayerClass, ElementsToLoad, OnGeneratorInitialized);
		}
		
		/// <summary>
		/// Passed to the factory as the completion callback; once it sets the flag, Progress stops
		/// subtracting its offset.
		/// </summary>
		private void OnGeneratorInitialized(BaseCharacterGenerator generator) {
			isGeneratorInitailized = true;
		}

		// IProgressLoadingTask
		/// <remarks>
		/// delay added because Generator.InitializedProgress does not take in account
		/// charactedGenerator initialization
		/// </remarks>
		public float Progress {
			get {
				float progress = characterGenerator == null ? 0 : characterGenerator.InitializedProgress;
				// Until the callback fires, progress stays 0.01 below the generator's value; e.g.
				// 1.0 reads as 0.99, and before Run it reads -0.01.
				if(!isGeneratorInitailized) progress -= 0.01F;
				return progress;
			}
		}
	}
}
