/*
 * Handles the server's character-load response. If a character exists, it becomes the active
 * character, and main-menu music is forced only on the first load. Otherwise the client either
 * starts a combat tutorial in a battle scene or, when the tutorial config flag is off, loads the
 * player-creation scene with both gender creation tasks. The tutorial path builds a local player
 * with fixed equipment and one equipped skill, makes it the active player, and hands it and an NPC
 * to a chain of loading tasks. On every path, the background colour camera object is destroyed at
 * the end.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.UnityCommons.Network.Server;
using System.Collections.Generic;
using CalvoTra.UnityCommons.Util.Loading;
using CalvoTra.DuelingBlades.Items.PacketData;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Account;
using CalvoTra.UnityCommons;
using CalvoTra.DuelingBlades.Npc;
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.LoadLevelUtility;
using CalvoTra.UnityCommons.Util;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Player.Animation;
using CalvoTra.UnityCommons.Network;
using UnityEngine;

namespace CalvoTra.DuelingBlades.StartupPage.SM
{
	public class SM_LOAD_CHARACTER_RESPONSE_REQUEST: ServerRequestImpl<SM_LOAD_CHARACTER_RESPONSE>
	{
		private readonly int GHOST_PLAYER = 9;

        /// <summary>
        /// Item and appearance ids come in pairs; each pair becomes one EquippedTemplateInfo in the
        /// tutorial player's fixed outfit and weapon.
        /// </summary>
        private readonly int HAIR_ITEM_ID = 101;
        private readonly int HAIR_APPEARANCE_ID = 100001;

        private readonly int FACE_ITEM_ID = 301;
        private readonly int FACE_APPEARANCE_ID = 100002;

        private readonly int TOP_ITEM_ID = 1101;
        private readonly int TOP_APPEARANCE_ID = 100003;

        private readonly int PANTS_ITEM_ID = 1201;
        private readonly int PANTS_APPEARANCE_ID = 100004;

        private readonly int WEAPON_ITEM_ID = 2002;
        private readonly int WEAPON_APPEARANCE_ID = 2002;
		
		private readonly int SHADOW_PLAYER_NPC_ID = 1000;
		private readonly int ENEMY_NPC_ID = 1001;
		
		
		
		/// <summary>
		/// Added to the tutorial player's skills and then equipped through playerService with 0 as
		/// the second argument.
		/// </summary>
		private static readonly int SUPER_SKILL_ID = 10103;
		
		
		private CharactersDataContainer charactersDataContainer = DuelingBladesInjector.CharactersDataContainer;
		
		private ILoadLevelUtil loadLevelUtil = DuelingBladesInjector.ILoadLevelUtil;
		private ILoadingTaskUtil loadingTaskUtil = DuelingBladesInjector.ILoadingTaskUtil;
		
		private NpcData npcData = DuelingBladesInjector.NpcData;
		
		private DuelingBladesCharacterGeneratorFactory characterGeneratorFactory = DuelingBladesInjector.DuelingBladesCharacterGeneratorFactory;
		private PlayerFactory playerFactory = DuelingBladesInjector.PlayerFactory;
		
		private readonly SkillData skillData = DuelingBladesInjector.SkillData; 
		private readonly AnimationLoader animationLoader = DuelingBladesInjector.AnimationLoader; 
		private readonly PlayerService playerService = DuelingBladesInjector.PlayerService; 
		private LoadCharacterElementTaskFactory characterElementTaskFactory = DuelingBladesInjector.LoadCharacterElementTaskFactory;
		
		private MusicPlayerContainer musicPlayerContainer = DuelingBladesInjector.MusicPlayerContainer;
		private IConnection connection = DuelingBladesInjector.IConnection;
		
		protected override void run (SM_LOAD_CHARACTER_RESPONSE serverPacket)
		{
            connection.NotifyClientFullyLoaded();

            if(serverPacket.hasCharacter)
            {
				// Read before SetActiveCharacter replaces it. Only a response that finds no active
				// player forces the main-menu music; later responses leave the music as it is.
				bool initialLoad = charactersDataContainer.ActivePlayer == null;
				charactersDataContainer.SetActiveCharacter(serverPacket.FullCharacterInfo, serverPacket.Connection);
				
				if(initialLoad) {
					musicPlayerContainer.ForcePlayMusicScene(DuelingBladesLevel.MainMenu);
				}
            }
            else {
				if(GameConfig.GetBoolParam("COMBAT_TUTORIAL_ENABLED")){
					// If the loaded level already parses as a battle scene, the tutorial counts as
					// running, and a second launch is skipped.
					if(!isTutorialInProgress()) {
						launchTutorial(); 
					}  
				} else {
					// Tasks go to ExecuteLoadingTasks in this order: load and show the creation
					// scene, enable its GUI, then prepare the female and the male character.
					List<ILoadingTask> loadingTasks = new List<ILoadingTask>();
					loadingTasks.Add(new SceneLoaderVisibilityTask(DuelingBladesLevel.PlayerCreation));
					loadingTasks.Add(new EnableCharCreationGuiTask());
					
					loadingTasks.Add(characterElementTaskFactory.CreateFemaleCharacterCreationTask());
					loadingTasks.Add(characterElementTaskFactory.CreateMaleCharacterCreationTask());
					
					loadingTaskUtil.ExecuteLoadingTasks(loadingTasks.ToArray());
				}
			}
			
			// Runs on every branch; Object resolves to UnityEngine.Object here because System is
			// not imported.
			Object.Destroy(GameObject.Find("BackgroundColorCamera"));
			
		}
		
		private bool isTutorialInProgress()
		{
			// Maps Unity's loaded level name to the game's level enum; only battle scenes count as
			// a tutorial in progress.
			DuelingBladesLevel dBLevel = DuelingBladesLevelParser.Parse(Application.loadedLevelName);
			return DuelingBladesLevelUtil.IsBattleScene(dBLevel);
		}
		
		private void launchTutorial() 
		{
			// Created before the tasks because creation also sets it as the active player and
			// equips its skill.
			GamePlayer sidPlayer = createSidPlayer();
			
			GameNpc ghostNpc = new GameNpc(npcData.GetNpcTemplate(ENEMY_NPC_ID));
				
			// Both creatures spawn at the origin with no rotation, animations are loaded for the
			// pair, and the tutorial task receives them last.
			ILoadingTask[] loadingTasks = new ILoadingTask[]{
				new SpawnPlayerTask(characterGeneratorFactory, sidPlayer, Vector3.zero, Quaternion.identity),
				new SpawnNpcTask(characterGeneratorFactory, ghostNpc, Vector3.zero, Quaternion.identity),
				new AnimationLoadingTask(animationLoader, new GameCreature[]{sidPlayer, ghostNpc}),
				new LoadTutorialTask(sidPlayer, ghostNpc)
			};
				
			// The returned status is what the loading bar follows below.
			LoadingStatus loadingStatus = loadLevelUtil.LoadLevel(DuelingBladesLevel.BattleScene_1, loadingTasks);
				
			DuelingBladesInjector.LoadingBar.loadingBarOn("Loading Tutorial", loadingStatus);
		}
		
		private GamePlayer createSidPlayer() 
		{
			List<EquippedTemplateInfo> equippedInventory = new List<EquippedTemplateInfo>(){
                new EquippedTemplateInfo(HAIR_ITEM_ID, HAIR_APPEARANCE_ID),
                new EquippedTemplateInfo(FACE_ITEM_ID, FACE_APPEARANCE_ID),
                new EquippedTemplateInfo(TOP_ITEM_ID, TOP_APPEARANCE_ID),
                new EquippedTemplateInfo(PANTS_ITEM_ID, PANTS_APPEARANCE_ID),
                new EquippedTemplateInfo(WEAPON_ITEM_ID, WEAPON_APPEARANCE_ID),
            };
			
			// Built locally with the null player id instead of from server data.
			GamePlayer sidPlayer = playerFactory.CreateGamePlayer(
					PlayerId.NULL_PLAYER_ID, "Sid", 34, Gender.MALE, PlayerClass.WARRIOR, 5000, equippedInventory);
			
			sidPlayer.PlayerCommonData.SkillEquipLevel = 2;
			sidPlayer.PlayerCommonData.Exp.SetExp(100000);
			
			// Set as the active player before EquipSkill is called, since that call gets only the
			// skill id and 0.
			charactersDataContainer.ActivePlayer = sidPlayer;
			
			sidPlayer.PlayerSkills.AddSkill(skillData.SkillTemplates[SUPER_SKILL_ID]);
			playerService.EquipSkill(SUPER_SKILL_ID, 0);
			
			return sidPlayer;
		}
	}
}
