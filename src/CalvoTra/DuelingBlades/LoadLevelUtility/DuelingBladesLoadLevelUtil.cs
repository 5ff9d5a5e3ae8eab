/*
 * Extends the shared level loader with this game's level registrations and with a load path that
 * puts a scene-loader visibility task first and shows a loading bar. RegisterLevelLoadingTasks
 * registers each level that can be loaded, and only PlayerCreation gets extra tasks: the female
 * and male character creation tasks from the factory. LoadLevel checks that the level is
 * registered, prepends the visibility task to the caller's tasks, hands the combined list to the
 * base loader and passes the returned status to the loading bar.
 */
using System;
using CalvoTra.UnityCommons.Util;
using CalvoTra.UnityCommons.Util.Loading;
using UnityEngine;

namespace CalvoTra.DuelingBlades.LoadLevelUtility
{
	public class DuelingBladesLoadLevelUtil : LoadLevelUtil
	{
        /// <summary>
        /// Must be assigned before RegisterLevelLoadingTasks runs, because registering
        /// PlayerCreation calls it.
        /// </summary>
        public LoadCharacterElementTaskFactory characterElementTaskFactory;
        /// <summary>
        /// Must be assigned before LoadLevel is called, since every load passes its status here.
        /// </summary>
        public LoadingBar loadingBar;
        
        protected override void RegisterLevelLoadingTasks()
        {
            registerLevelCreate2();
            registerLevelMainMenu();
            registerInnLevel();
            RegisterLevelLoadingTasks((Enum)DuelingBladesLevel.BattleRoom);
            RegisterLevelLoadingTasks((Enum)DuelingBladesLevel.ClassTree);
            RegisterLevelLoadingTasks((Enum)DuelingBladesLevel.BattleScene_1);
            RegisterLevelLoadingTasks((Enum)DuelingBladesLevel.BattleScene_2);
            RegisterLevelLoadingTasks((Enum)DuelingBladesLevel.BattleScene_3);
            RegisterLevelLoadingTasks((Enum)DuelingBladesLevel.BattleScene_4);
            RegisterLevelLoadingTasks((Enum)DuelingBladesLevel.BattleScene_5);
            RegisterLevelLoadingTasks((Enum)DuelingBladesLevel.BattleScene_6);
            RegisterLevelLoadingTasks((Enum)DuelingBladesLevel.BattleScene_7);
            RegisterLevelLoadingTasks((Enum)DuelingBladesLevel.LevelLoading);
		}
		
        private void registerInnLevel()
        {
            RegisterLevelLoadingTasks((Enum)DuelingBladesLevel.Inn);
        }
        
        private void registerLevelCreate2()
        {
            // Both creation tasks are created when this registration runs, female first and then
            // male.
            RegisterLevelLoadingTasks((Enum)DuelingBladesLevel.PlayerCreation, 
                characterElementTaskFactory.CreateFemaleCharacterCreationTask(),
                characterElementTaskFactory.CreateMaleCharacterCreationTask());
        }
        
        private void registerLevelMainMenu()
        {
            RegisterLevelLoadingTasks((Enum)DuelingBladesLevel.MainMenu);
        }
		
		public override LoadingStatus LoadLevel(Enum level, params ILoadingTask[] dynamicPreLoadingTasks)
        {
			// The level must have been registered
			if(!levelLoadingTaskMap.ContainsKey(level))
			{
				throw new CalvoTra.UnityCommons.Util.Loading.Exception.LevelHasNotBeenRegistered(level.ToString());
			}
		
			if (!(level is DuelingBladesLevel))
				Debug.LogError("Level enum to load must be of type DuelingBladesLevel");
			
			// One extra slot, so the visibility task sits at index 0 ahead of the caller's tasks;
			// e.g. two dynamic tasks give an array of three, with them at indexes 1 and 2.
			ILoadingTask[] loadingTasks = new ILoadingTask[dynamicPreLoadingTasks.Length + 1];
            loadingTasks[0] = new SceneLoaderVisibilityTask((DuelingBladesLevel)level);

			for(int i = 1; i < loadingTasks.Length; ++i)
			{
				loadingTasks[i] = dynamicPreLoadingTasks[i -1];
			}
			
			// The base loader receives the combined list and returns the status that the loading
			// bar then tracks.
			LoadingStatus status = base.LoadLevel(level, loadingTasks);
			
			// The label comes from the enum name; e.g. MainMenu shows as "Loading  Main Menu",
			// with the second space coming from GetDisplayName.
			loadingBar.loadingBarOn("Loading " + DuelingBladesLevelUtil.GetDisplayName(level.ToString()), status);
			
			return status;
		}
	}
}
