/*
 * Runs the battle lobby scene by linking LobbyGUI request events to IServerConnectionService
 * calls, and BattleLobbyCallbacks server events back to the GUI. Init must run first: it finds the
 * LobbyGUI object by name, subscribes both sets of handlers and gives the GUI its battlefield
 * list. OnDestroy removes those same subscriptions. Room state (members, master id, reward
 * modifier, selected field) comes from the injected BattleLobbyRoom. The
 * isWaitingForServerResponse flag blocks repeated start, ready and leave requests until the next
 * member update clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.BattleLobby;
using CalvoTra.DuelingBlades.BattleLobby.GUI;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.Duelingblades.Network;
using CalvoTra.UnityCommons.Util.Loading;
using CalvoTra.UnityCommons.Analytics;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.DuelingBlades.Player.Animation;
using CalvoTra.DuelingBlades.Popup_Window;



public class LobbyController : GUIController {
	/// <summary>
	/// Name of the scene object Init looks up. GameObject.Find returns null if no active object has
	/// this name, and the GetComponent call on that result then throws.
	/// </summary>
	private const string LOBBY_GUI_OBJECT_NAME = "BattleRoomGUI";

	/// <summary>
	/// These field initializers read DuelingBladesInjector when the component is created. A null
	/// battleFieldData makes Init fall back to two hard-coded battlefields.
	/// </summary>
	private BattleFieldData battleFieldData = DuelingBladesInjector.BattleFieldData;
	private BattleLobbyCallbacks battleLobbyCallbacks = DuelingBladesInjector.BattleLobbyCallbacks;
	private BattleLobbyRoom battleLobbyRoom = DuelingBladesInjector.BattleLobbyRoom;
	private IServerConnectionService serverConnectionService = DuelingBladesInjector.IServerConnectionService;
	private ILoadLevelUtil loadLevelUtil = DuelingBladesInjector.ILoadLevelUtil;
	private AnalyticsService analyticsService = DuelingBladesInjector.AnalyticsService;
	private LoadingBar loadingBar = DuelingBladesInjector.LoadingBar;
	private PopupService popupService = DuelingBladesInjector.PopupService;
	
	private CharactersDataContainer charactersDataContainer = DuelingBladesInjector.CharactersDataContainer;
	private AnimationLoader animationLoader = DuelingBladesInjector.AnimationLoader;
	
	private DuelingBladesCharacterGeneratorFactory charGeneratorFactory = DuelingBladesInjector.DuelingBladesCharacterGeneratorFactory;
	/// <summary>
	/// Set from the same injector property as charactersDataContainer. BattleLobbyInfoUpdated reads
	/// this field, while UpdateClientPlayerAppearance reads the other.
	/// </summary>
	private CharactersDataContainer charDataContainer = DuelingBladesInjector.CharactersDataContainer;

	/// <summary>
	/// Indexed by each member's Position cast to int, so it needs one entry for every position the
	/// room can report.
	/// </summary>
	public GameObject[] PlayerPositionObjects;

	private bool initialized = false;
	private int currentBattleFieldIndex;

	private LobbyGUI lobbyGUI;

	/// <summary>
	/// Set when a start, ready or leave request goes out and cleared only in MembersInfoUpdated, so
	/// at most one of those requests is sent between member updates.
	/// </summary>
	private bool isWaitingForServerResponse;
	
	public GameObject LobbyUpdateSoundTemplate;
	public GameObject BattleSceneMainCamera;



	// Update is called once per frame
	void Update () {
		// The first lobby refresh runs on the first frame where guiEnabled is true; the
		// initialized flag keeps it from running again.
		if (!initialized && guiEnabled) {
			initialized = true;
			BattleLobbyInfoUpdated();
		}
	}

	/// <summary>
	/// Pushes the room state to the GUI: the member list with the master flag, the reward modifier
	/// and the ranked flag. Nothing happens if the character container is null.
	/// </summary>
	private void BattleLobbyInfoUpdated() {
		if (charDataContainer != null) { 
			bool activePlayerIsRoomMaster = charDataContainer.ActivePlayer.Id == battleLobbyRoom.GetMasterId();
			
			MembersInfoUpdated(battleLobbyRoom.BattleRoomMembersInfo, activePlayerIsRoomMaster);
			RewardModifierUpdated(battleLobbyRoom.RewardModifierPercent);
			
			// The sound plays only for the room master, and only when exactly two members are
			// present and all are ready; with one or three members it stays silent.
			if(charDataContainer.ActivePlayer.Id == battleLobbyRoom.GetMasterId() && 
				battleLobbyRoom.BattleRoomMembersInfo.Count == 2 && battleLobbyRoom.IsAllPlayersready()){
				Instantiate(LobbyUpdateSoundTemplate);						
			}

			Debug.Log("Ranked Battle = " + battleLobbyRoom.IsRankedBattle() + " Same opponent matches = " + battleLobbyRoom.SameOpponentCount24h);
			lobbyGUI.SetRankedBattleStatus(battleLobbyRoom.IsRankedBattle());
		}
	}

	/// <summary>
	/// Moves each member's creature onto the marker for its Position, copying both position and
	/// rotation, then initializes PlayerControl with the member's class and gender and switches it
	/// to idle. After that it refreshes the local player's equipment, asks the server for the
	/// reward modifier and marks the room as in lobby.
	/// </summary>
	public void InitializeLobbyPlayers(){
		foreach(BattleLobbyMember player in battleLobbyRoom.BattleRoomMembersInfo){
			GameObject playerPosition = PlayerPositionObjects[(int)player.Position];
			GameObject playerGameObject = player.Player.CreatureGameObject;

			//Set Player object position and rotation
			playerGameObject.transform.position = playerPosition.transform.position;
			playerGameObject.transform.rotation = playerPosition.transform.rotation;

			PlayerControl pControl = playerGameObject.GetComponent<PlayerControl>();
			pControl.init(player.Player.GetEquippedClass(), player.Player.GetGender());
			pControl.DoChangeIdle();
		}

		UpdateClientPlayerAppearance();
		
		//Request battle reward mod percentage

		serverConnectionService.requestBattleRewardMod();

		battleLobbyRoom.IsInLobby = true;
	}

	private void UpdateClientPlayerAppearance() {

		GamePlayer activePlayer = charactersDataContainer.ActivePlayer;
		// Compares each item equipped for the active class with the template the character
		// generator holds for that slot. An appearance coroutine starts only for slots that
		// differ, and it runs on lobbyGUI.
		foreach(KeyValuePair<EquipSlot, CalvoTra.DuelingBlades.Items.RenderItem> pair in activePlayer.PlayerInventory.GetEquippedItems(activePlayer.GetEquippedClass())) {
			if(activePlayer.CharacterGenerator.EquippedTemplates[pair.Key] != pair.Value) {
				Debug.Log("Updating Player Render for item slot: " + pair.Key);
				lobbyGUI.StartCoroutine(activePlayer.CharacterGenerator.SetAppearance(pair.Value));
			}
		}
	}

	/// <summary>
	/// Maps server message codes to text. Code 0 is chat, prefixed with the sender name; codes 1 to
	/// 3 are quit, kick and disconnect notices that name the player given in message. Any other
	/// code is dropped.
	/// </summary>
	private void BattleLobbyMessageReceived(byte msgType, string message, string senderName) {
		switch (msgType) {
			case 0: ReceivedLobbyChatMessage(senderName + ": " + message); break;
			case 1: ReceivedNotificaitonMessage("Player " + message + " quit from battle lobby"); break;
			case 2: ReceivedNotificaitonMessage("Player " + message + " has been kicked from battle lobby"); break;
			case 3: ReceivedNotificaitonMessage("Player " + message + " disconnected"); break;
		} 
	}

	/// <summary>
	/// A reason not listed in this switch produces no notice.
	/// </summary>
	private void OnQuitBattleLobby(LobbyQuitReason reason) {
		switch (reason) {
			case LobbyQuitReason.KICKED: ReceivedNotificaitonMessage("## You've been kicked from battle lobby room"); break;
			case LobbyQuitReason.QUIT: ReceivedNotificaitonMessage("## You've quit battle lobby room"); break;
			case LobbyQuitReason.DISCONNECTED: ReceivedNotificaitonMessage("## You've been disconnected from the lobby room"); break;
			case LobbyQuitReason.KICKED_IDLE: ReceivedNotificaitonMessage("## You've been kicked for idling as the Lobby Leader"); break;
		} 
	}

	/// <summary>
	/// Each subscription here has a matching removal in OnDestroy; keep the two lists in step so no
	/// handler stays attached after this component is destroyed.
	/// </summary>
	private void RegisterEventListeners() {
		lobbyGUI.OnRequestStart += SendStartBattle;
		lobbyGUI.OnRequestLeave += SendLeaveLobby;
		lobbyGUI.OnUpdateSelectedStage += SendSelectedBattlefieldUpdate;
		lobbyGUI.OnRequestReady += SendPlayerIsReady;
		lobbyGUI.OnRequestSendChat += SendBattleLobbyChat;
		lobbyGUI.OnRequestKick += SendKickPlayer;

		if (battleLobbyCallbacks != null) {
			battleLobbyCallbacks.OnBattleLobbyInfoReceived += this.BattleLobbyInfoUpdated;
			battleLobbyCallbacks.OnBattleLobbyMessageEvent += this.BattleLobbyMessageReceived;
			battleLobbyCallbacks.OnQuitBattleLobby += this.OnQuitBattleLobby;
			battleLobbyCallbacks.OnBattleFieldSelected += this.SelectBattleField;
		}
	}

	/// <summary>
	/// Assumes Init has already assigned lobbyGUI.
	/// </summary>
	private void OnDestroy() {
		lobbyGUI.OnRequestStart -= SendStartBattle;
		lobbyGUI.OnRequestLeave -= SendLeaveLobby;
		lobbyGUI.OnUpdateSelectedStage -= SendSelectedBattlefieldUpdate;
		lobbyGUI.OnRequestReady -= SendPlayerIsReady;
		lobbyGUI.OnRequestSendChat -= SendBattleLobbyChat;
		lobbyGUI.OnRequestKick -= SendKickPlayer;
		
		if (battleLobbyCallbacks != null) {
			battleLobbyCallbacks.OnBattleLobbyInfoReceived -= this.BattleLobbyInfoUpdated;
			battleLobbyCallbacks.OnBattleLobbyMessageEvent -= this.BattleLobbyMessageReceived;
			battleLobbyCallbacks.OnQuitBattleLobby -= this.OnQuitBattleLobby;
			battleLobbyCallbacks.OnBattleFieldSelected -= this.SelectBattleField;
		}
	}

	/// <summary>
	/// Builds one holder per template, in the order of BattleFieldTemplates.Values, loading each
	/// icon from Resources under Textures/BattleFieldMiniatures/. Resources.Load returns null for a
	/// missing icon, and that null is stored as it is.
	/// </summary>
	private BattleFieldInfoHolder[] InitBattleFieldsForStandardRun() {

		BattleFieldInfoHolder[] battleFieldInfos = new BattleFieldInfoHolder[battleFieldData.BattleFieldTemplates.Count];
		int i = 0;

		foreach (BattleFieldTemplate battleFieldTemplate in battleFieldData.BattleFieldTemplates.Values) {
			string sceneName = "Textures/BattleFieldMiniatures/";
			string iconLocation = sceneName + battleFieldTemplate.SceneIcon;
			
			Texture2D icon = (Texture2D) Resources.Load(iconLocation);
			battleFieldInfos[i++] = new BattleFieldInfoHolder(battleFieldTemplate.Id, icon, battleFieldTemplate.DisplayName);
		}

		return battleFieldInfos;
	}


	/// <summary>
	/// Used when no BattleFieldData was injected: two fixed templates with ids 1 and 2, whose icons
	/// load the same way as in the standard path. The array size must match the number of templates
	/// added.
	/// </summary>
	private BattleFieldInfoHolder[] InitBattleFieldsForInEditorRun() {
		
		BattleFieldInfoHolder[] battleFieldInfos = new BattleFieldInfoHolder[2];
		int i = 0;

		List<BattleFieldTemplate> fieldTemplates = new List<BattleFieldTemplate>();
		fieldTemplates.Add(new BattleFieldTemplate(1, "ab", "button_thumbnail_stage1", "Training Ground", null));
		fieldTemplates.Add(new BattleFieldTemplate(2, "ab", "button_thumbnail_stage2", "The Castle", null));

		foreach (BattleFieldTemplate battleFieldTemplate in fieldTemplates) {
			string sceneName = "Textures/BattleFieldMiniatures/";
			string iconLocation = sceneName + battleFieldTemplate.SceneIcon;
			
			Texture2D icon = (Texture2D) Resources.Load(iconLocation);
			battleFieldInfos[i++] = new BattleFieldInfoHolder(battleFieldTemplate.Id, icon, battleFieldTemplate.DisplayName);
		}
		
		return battleFieldInfos;
	}

	public void MembersInfoUpdated(List<BattleLobbyMember> list, bool activePlayerIsRoomMaster) {
		// A member update is the only thing that re-enables start, ready and leave requests.
		isWaitingForServerResponse = false;
		lobbyGUI.MembersInfoUpdated(list, activePlayerIsRoomMaster);
	}

	public void RewardModifierUpdated(int rewardModifierPercent) {
		lobbyGUI.SetRewardModifierPercent(rewardModifierPercent);
	}

	/// <summary>
	/// Handles the server's battlefield selection: it clears ready states, stores the new id in the
	/// room, then updates the GUI.
	/// </summary>
	private void SelectBattleField(int battlefieldId) {
		Debug.Log("Select battlefield update to battlefieldId: " + battlefieldId);

		//Set this client player as not ready for this battle
		battleLobbyRoom.SetPlayersNotReady();
		battleLobbyRoom.BattleFieldId = battlefieldId;
		lobbyGUI.UpdateSelectedBattleField(battlefieldId);
	}

	void SetNotificationMessage(string message) {
		ReceivedNotificaitonMessage(message);
	}

	private void ReceivedNotificaitonMessage(string message) {
		lobbyGUI.OnReceivedNotification(message);
	}
	
	
	private void ReceivedLobbyChatMessage(string message) {
		lobbyGUI.OnReceivedChat(message);
	}

	private void SendStartBattle() {
		// The guard drops repeated clicks until MembersInfoUpdated clears the flag.
		if (!isWaitingForServerResponse ) {
			isWaitingForServerResponse = true;
			serverConnectionService.StartBattle();
		}
	}

	private void SendPlayerIsReady() {
		if (!isWaitingForServerResponse ) {
			isWaitingForServerResponse = true;
			serverConnectionService.SendPlayerReady();
		}
	}

	/// <summary>
	/// Unlike start, ready and leave, kick and chat requests are sent without the waiting guard.
	/// </summary>
	private void SendKickPlayer(PlayerId playerId) {
		serverConnectionService.KickPlayer(playerId);
	}

	private void SendLeaveLobby() {
		if (!isWaitingForServerResponse) {
			isWaitingForServerResponse = true;
			serverConnectionService.QuitLobby();
		}
	}

	/// <summary>
	/// Fired when the GUI picks a stage. Ready states are cleared locally before the server is
	/// told, and the stored BattleFieldId changes only in SelectBattleField.
	/// </summary>
	private void SendSelectedBattlefieldUpdate(int battlefieldId) {
		if(battleLobbyRoom != null) {
			//Set this client player as not ready for this battle
			battleLobbyRoom.SetPlayersNotReady();
		
			serverConnectionService.BattleFieldSelected(battlefieldId);
		}
	}

	private void SendBattleLobbyChat(string message) {
		serverConnectionService.SendMessageToBattleLobby(message);
	} 

	/// <summary>
	/// The order matters here: lobbyGUI must be found before listeners are subscribed. Whether
	/// battleFieldData was injected decides which battlefield list is built.
	/// </summary>
	public override void Init(){
		lobbyGUI = GameObject.Find(LOBBY_GUI_OBJECT_NAME).GetComponent<LobbyGUI>();
		RegisterEventListeners();

		BattleFieldInfoHolder[] battleFieldInfos;

		if (battleFieldData == null) {
			battleFieldInfos  = InitBattleFieldsForInEditorRun();
		}
		else{
			battleFieldInfos = InitBattleFieldsForStandardRun();
		}

		lobbyGUI.SetBattlefieldInfos(battleFieldInfos);

	}
}
