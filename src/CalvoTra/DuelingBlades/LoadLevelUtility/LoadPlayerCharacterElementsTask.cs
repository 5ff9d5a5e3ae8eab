/*
 * Loads the given player's character generator, using their gender and class with the supplied
 * render items; after loading, it stores the generator on the player and generates the player's
 * game object in an inactive state.
 */
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.UnityCommons.Util.Loading;
using System.Collections.Generic;
using UnityEngine;


namespace CalvoTra.DuelingBlades.LoadLevelUtility
{
    public class LoadPlayerCharacterElementsTask : LoadCharacterElementsTask, ILoadingTask, IPostLoadingTask
    {
		readonly GamePlayer player;
		
		public LoadPlayerCharacterElementsTask(DuelingBladesCharacterGeneratorFactory characterGeneratorFactory, 
                        Dictionary<EquipSlot, RenderItem> elementsToLoad, GamePlayer player)
				: base(characterGeneratorFactory, player.PlayerCommonData.Gender, player.PlayerCommonData.PlayerClassTemplate.PlayerClass,
				elementsToLoad) {
			this.player = player;
		}

		// IPostLoadingTask
		public void StartPostLoadingTask ()
		{
            // The generator comes from the base class's Run, so this must follow a completed run.
            player.CharacterGenerator = characterGenerator;
            var go = characterGenerator.Generate();
            player.CreatureGameObject = go;
            // The whole object hierarchy is deactivated, so it stays hidden until other code
            // activates it.
            player.CreatureGameObject.SetActiveRecursively(false);
		}
    }
}
