/*
 * Applies a lobby-info packet to the shared lobby room: it stores the battlefield id, rebuilds the
 * member list from the packet and keeps the reward modifier as a whole percentage. Each member is
 * resolved to a player object, which is the local active player, a player the room already knows,
 * or a newly created opponent. When the room is not yet in the lobby, loading tasks are queued:
 * spawn every non-active player, load animations for all members, then make the battle room scene
 * visible. They run either at once or, when the lobby GUI is shown, only after the GUI hands back
 * its controller.
 */
using System.Collections.Generic;
using CalvoTra.Duelingblades.BattleLobby;
using CalvoTra.DuelingBlades.BattleLobby.GUI;
using CalvoTra.DuelingBlades.BattleLobby;
using CalvoTra.DuelingBlades.BattleRoom.PacketData;
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.LoadLevelUtility;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Animation;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.UnityCommons.Util;
using CalvoTra.UnityCommons.Util.Loading;
using UnityEngine;

namespace CalvoTra.Duelingblades.BattleLobby.SM
{
	public class SM_LOBBY_INFO_REQUEST : ServerRequestImpl<SM_LOBBY_INFO>
	{
		private const string GUI_MANAGER_OBJECT_NAME = "GUIManager";
		
		private PlayerFactory playerFactory = DuelingBladesInjector.PlayerFactory;
		private BattleLobbyCallbacks battleLobbyCallbacks = DuelingBladesInjector.BattleLobbyCallbacks;
		private BattleLobbyRoom battleLobbyRoom = DuelingBladesInjector.BattleLobbyRoom;
		private CharactersDataContainer charDataContainer = DuelingBladesInjector.CharactersDataContainer;
		private DuelingBladesCharacterGeneratorFactory characterGeneratorFactory = DuelingBladesInjector.DuelingBladesCharacterGeneratorFactory;
		private readonly AnimationLoader animationLoader = DuelingBladesInjector.AnimationLoader;		
		private readonly ILoadingTaskUtil loadingTaskUtil = DuelingBladesInjector.ILoadingTaskUtil;
		private readonly LoadingBar loadingBar = DuelingBladesInjector.LoadingBar;
		
		protected override void run (SM_LOBBY_INFO serverPacket)
		{
			battleLobbyRoom.BattleFieldId = serverPacket.BattleFieldId;
			List<BattleLobbyMember> battleLobbyMembers = CreateBattleLobbyMemberList (serverPacket.BattleRoomMemberInfos);
			
			battleLobbyRoom.SetBattleRoomMemberInfos (battleLobbyMembers);
			// The cast truncates, so a modifier of 1.25 becomes 125 and 0.999 becomes 99.
			battleLobbyRoom.RewardModifierPercent = (int)(100 * serverPacket.RewardModifier);
			
			
			// If the room already counts as in the lobby, a repeated packet only refreshes the
			// room data and nothing is loaded again.
			if (!battleLobbyRoom.IsInLobby) {
				prepareLobby (battleLobbyMembers, serverPacket.LoadLobbyLevel);
			}
			
			// The callback is raised whenever the packet asks for the lobby level, whether or not
			// loading started above.
			if(serverPacket.LoadLobbyLevel){
				battleLobbyCallbacks.BattleLobbyRoomInfoReceived();
			}
		}
		
		private void prepareLobby (List<BattleLobbyMember> battleLobbyMembers, bool displayLobbyGUI)
		{
			List<ILoadingTask> loadCharacterTasks = new List<ILoadingTask>();
			List<GameCreature> gameCreatures = new List<GameCreature>();

			foreach (BattleLobbyMember battleRoomMember in battleLobbyMembers)
			{
				// The active player's creature already exists, so it is reactivated with its
				// children instead of spawned.
				if (battleRoomMember.IsActivePlayer){
					battleRoomMember.Player.CreatureGameObject.SetActiveRecursively(true);
					battleRoomMember.Player.CreatureGameObject.animation.enabled = false;
					battleRoomMember.Player.CreatureGameObject.animation.enabled = true;
				}else{
					// Opponents are spawned at the world origin with no rotation.
					loadCharacterTasks.Add(new SpawnPlayerTask(characterGeneratorFactory, battleRoomMember.Player, Vector3.zero, Quaternion.identity));
				}
				
				// Every member, active or not, is included so the animation task covers all
				// creatures.
				gameCreatures.Add(battleRoomMember.Player);
			}
			
			loadCharacterTasks.Add(new AnimationLoadingTask(animationLoader, gameCreatures.ToArray()));
			
			// With one active player and one opponent the count is 2: one spawn task plus the
			// animation task.
			Debug.Log("Loading level with: " + loadCharacterTasks.Count + " loading char tasks");
			
			// Both branches add the same scene visibility task, but the GUI branch defers
			// execution until LobbyController is available.
			if (displayLobbyGUI)
			{
				loadCharacterTasks.Add(new SceneLoaderVisibilityTask(DuelingBladesLevel.BattleRoom));

				// GameObject.Find only returns active objects, so an active object with this name
				// must exist or GetComponent is called on null.
				GUIManager guiManager =  GameObject.Find(GUI_MANAGER_OBJECT_NAME).GetComponent<GUIManager>();
				// The callback keeps a reference to this same list and appends its initialisation
				// task to it when invoked.
				guiManager.EnableGUI<LobbyController>(new LoadLobbyCallback(loadCharacterTasks, loadingBar, loadingTaskUtil).launchLobbyLoadingTasks, true);
			}else{
				loadCharacterTasks.Add(new SceneLoaderVisibilityTask(DuelingBladesLevel.BattleRoom));
				LoadingStatus loadingStatus = loadingTaskUtil.ExecuteLoadingTasks(loadCharacterTasks.ToArray());
				loadingBar.loadingBarOn("Loading Lobby", loadingStatus);
			}
		}
		
		private List<BattleLobbyMember> CreateBattleLobbyMemberList (List<BattleLobbyMemberInfo> list)
		{
			List<BattleLobbyMember> battleLobbyMembers = new List<BattleLobbyMember>();
			foreach (BattleLobbyMemberInfo memberInfo in list) {
				battleLobbyMembers.Add (CreateBattleLobbyMember (memberInfo));
			}
			return battleLobbyMembers;
		}
		
		private BattleLobbyMember CreateBattleLobbyMember (BattleLobbyMemberInfo memberInfo)
		{
			GamePlayer player = GetPlayer (memberInfo.CharacterData);
			return new BattleLobbyMember(memberInfo.Position, memberInfo.IsReady, player, IsActivePlayer(memberInfo.CharacterData));
		}
		
		private GamePlayer GetPlayer (OpponentCharacterInfo characterInfo)
		{
			if (characterInfo.PlayerId == charDataContainer.ActivePlayer.Id) {
				return charDataContainer.ActivePlayer;
			}
			// A player the room does not already hold is created from the packet's character info.
			return battleLobbyRoom.GetPlayerByCharId (characterInfo.PlayerId) ?? playerFactory.CreateOpponentPlayer (characterInfo);
		}
		
		/// <summary>
		/// Uses the same id comparison as GetPlayer, so it is true exactly for the member resolved
		/// to the active player.
		/// </summary>
		private bool IsActivePlayer (CalvoTra.DuelingBlades.Player.PacketData.CharacterInfo characterInfo)
		{
			return characterInfo.PlayerId == charDataContainer.ActivePlayer.Id;
		}
		
		/// <summary>
		/// Holds the queued tasks until the lobby GUI supplies its controller, then starts them.
		/// </summary>
		private class LoadLobbyCallback
		{
			private readonly List<ILoadingTask> loadCharacterTasks;
			private readonly LoadingBar loadingBar;
			private readonly ILoadingTaskUtil loadingTaskUtil;
			
			public LoadLobbyCallback(List<ILoadingTask> loadCharacterTasks, LoadingBar loadingBar, ILoadingTaskUtil loadingTaskUtil){
				this.loadCharacterTasks = loadCharacterTasks;
				this.loadingBar = loadingBar;
				this.loadingTaskUtil = loadingTaskUtil;
			}
			
			internal void launchLobbyLoadingTasks(LobbyController lobbyController){
				// Lobby initialisation is appended last, after the scene visibility task, because
				// it needs the controller passed to this method.
				loadCharacterTasks.Add(new InitializeLobbyTask(lobbyController));
				LoadingStatus loadingStatus = loadingTaskUtil.ExecuteLoadingTasks(loadCharacterTasks.ToArray());
				loadingBar.loadingBarOn("Loading Lobby", loadingStatus);
			}
		}
	}
}
