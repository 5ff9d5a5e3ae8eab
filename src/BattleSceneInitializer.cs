/*
 * Brings a battle from lobby to first turn. The lobby's battlefield message and each spawned
 * player or NPC are counted, and each creature queues a loading task. Once every dueler is counted
 * and the battlefield info is in, the tasks run either with a level load or in the current scene.
 * Post-loading tasks call OnPlayerCreated or OnNpcCreated, which count loaded characters; when the
 * counts reach the dueler count, player input is wired up and the server is told the battlefield
 * is loaded, straight away or after an intro dialog. Server events then drive turns and pauses,
 * and a reward or clean-up event resets every counter and flag for the next battle.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.BattleRoom.AttackFan;
using CalvoTra.DuelingBlades.BattleRoom.PacketData;
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Animation;
using CalvoTra.DuelingBlades.Player.Control;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Npc;
using CalvoTra.DuelingBlades.LoadLevelUtility;
using CalvoTra.UnityCommons.Analytics;
using CalvoTra.UnityCommons.Util.Loading;
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades.BattleLobby;
using CalvoTra.DuelingBlades.Challengers;
using CalvoTra.UnityCommons.Util;
using CalvoTra.DuelingBlades.Popup_Window;

/// <summary>
/// A MonoBehaviour so it can receive Unity's level-loaded and pause messages and run coroutines for
/// the player loading task; every service field is read from DuelingBladesInjector when the
/// component is created.
/// </summary>
public class BattleSceneInitializer : MonoBehaviour {

    private BattleField battleField = DuelingBladesInjector.BattleField;
    private BattleRoomCallbacks battleRoomCallbacks = DuelingBladesInjector.BattleRoomCallbacks;
    private BattleRoomCallbacks.BattleFieldEventReceivedEvent OnBattleFieldEvent;
    private CameraController cameraController;
    private IRequestHandlerFactory requestHandlerFactory = DuelingBladesInjector.IRequestHandlerFactory;
	private IAttackFanFactory attackFanFactory = DuelingBladesInjector.IAttackFanFactory;
    private IServerConnectionService serverConnectionService = DuelingBladesInjector.IServerConnectionService;
    private PlayerService playerService = DuelingBladesInjector.PlayerService;
    private AnalyticsService analyticsService = DuelingBladesInjector.AnalyticsService;
    private ChallengersManager challengersManager = DuelingBladesInjector.ChallengersManager;
    private ILoadLevelUtil loadlevelUtil = DuelingBladesInjector.ILoadLevelUtil;
    private LoadingBar loadingBar = DuelingBladesInjector.LoadingBar;
    private bool battleFieldLoadedSent = false;
    private BattleLobbyCallbacks battleLobbycallbacks = DuelingBladesInjector.BattleLobbyCallbacks;
    /// <summary>
    /// Tasks collected as creatures arrive; passed as an array to the level loader or task runner
    /// once loading starts, and cleared on reset.
    /// </summary>
    private List<ILoadingTask> loadingTasks = new List<ILoadingTask>();
    private ActionChooserController acg;

    private ILoadingTaskUtil loadingTaskUtil = DuelingBladesInjector.ILoadingTaskUtil;
    private AnimationLoader animationLoader = DuelingBladesInjector.AnimationLoader;
    private MusicPlayerContainer musicPlayerContainer = DuelingBladesInjector.MusicPlayerContainer;
    
    private DuelingBladesCharacterGeneratorFactory charGeneratorFactory = DuelingBladesInjector.DuelingBladesCharacterGeneratorFactory;
    private CharactersDataContainer charDataContainer = DuelingBladesInjector.CharactersDataContainer;
    private PopupService popupService = DuelingBladesInjector.PopupService;

    /// <summary>
    /// Raised by SpawnPlayer and SpawnNpc; loading begins only when it equals
    /// battleField.DuelerCount, which is an equality test, not a minimum.
    /// </summary>
    private int receivedCreatureCount = 0;
    public PlayerControl PlayerControl;
    public PlayerControl NpcControl;
    private bool initialized = false;
    /// <summary>
    /// Latches true once loading begins, so later spawn or lobby callbacks cannot start the level
    /// load a second time.
    /// </summary>
    private bool loadingLevel = false;
    private DuelingBladesLevel levelToLoad;
    /// <summary>
    /// NULL_SESSION means no intro dialog is running; the pause handler and READY_MESSAGE both
    /// check it.
    /// </summary>
    private DialogSession activeDialogSession = DialogSession.NULL_SESSION;
    private bool battlefieldInfoLoaded = false;
    /// <summary>
    /// Raised by OnPlayerCreated and OnNpcCreated and compared with DuelerCount before the client
    /// is reported ready.
    /// </summary>
    private int characterLoadedCount = 0;
    private int characterFSMReadyCount = 0;
    private GameObject MainCamera;
    private bool gameStarted = false;
    /// <summary>
    /// Guards attemptSendClientReady so the GUI setup and the loaded message happen once per
    /// battle.
    /// </summary>
    private bool started = false;

    // Use this for initialization
	void Start () {
        // A reset comes either from the rewards event or from the global clean-after-battle event,
        // and both go through ResetSceneInitializer.
        battleLobbycallbacks.OnGoToBattleField += new BattleLobbyCallbacks.MoveBattleFieldEvent(LoadBattleField);
        battleRoomCallbacks.OnSpawnCreature += new BattleRoomCallbacks.SpawnCreatureEvent(SpawnCreature);
        battleRoomCallbacks.OnBattleFieldEvent += new BattleRoomCallbacks.BattleFieldEventReceivedEvent(HandleBattleFieldEvent);
        battleRoomCallbacks.OnBattleRewardEvent += new BattleRoomCallbacks.BattleRewardReceivedEvent(OnPlayersRewardedEvent);
        GlobalEventManager.OnCleanAfterBattle += ResetSceneInitializer;
	}

    void OnLevelWasLoaded(int levelId) {
        // Only battle scenes look up the ActionChooserController object and rebuild the camera;
        // OnPlayerCreated and OnNpcCreated depend on cameraController being set here.
        DuelingBladesLevel loadedLevel = DuelingBladesLevelParser.Parse(Application.loadedLevelName);
        if (DuelingBladesLevelUtil.IsBattleScene(loadedLevel)) {
            acg = GameObject.Find("ActionChooserController").GetComponent<ActionChooserController>();
            InitCamera();
        }
    }

    void OnApplicationPause(bool pause) {
        // On resume (pause false), if the server has not yet sent READY_MESSAGE and an intro
        // dialog is active, the battlefield-loaded message is sent again.
        if(!pause && !gameStarted && activeDialogSession != DialogSession.NULL_SESSION) {
            serverConnectionService.SendBattleFieldLoaded();
        }
    }
    
    private void LoadBattleField(String sceneName, String battleFieldDisplayName) {
        // Supplies the lobby half of the start condition; spawns may already be counted, so the
        // start is retried here.
        battlefieldInfoLoaded = true;
        levelToLoad = DuelingBladesLevelParser.Parse(sceneName);
        attemptStartBattlefield();
    }

    private void TryToInitialize() {
        // Spawns everything already held in battleField.Creatures once; the flag blocks repeats
        // until a reset clears it.
        if(!initialized) {
            SpawnCreatures();
            initialized = true;
        }
    }

    private void HandleBattleFieldEvent(BattleFieldEvent battleFieldEvent) {
        Debug.Log("BattleFieldEvent: " + battleFieldEvent);
        switch (battleFieldEvent) {
            case BattleFieldEvent.READY_MESSAGE:
                this.gameStarted = true;
                // The server's ready message ends any intro dialog still playing so the battle can
                // begin.
                if (activeDialogSession != DialogSession.NULL_SESSION) {
                    this.activeDialogSession.ForceStop();
                    this.activeDialogSession = DialogSession.NULL_SESSION;
                }
                break;
            case BattleFieldEvent.START_TURN:
                // Uses the PlayerControlGUI that attemptSendClientReady added to the local player;
                // an exception inside the try is only logged, so steps after the failing call are
                // skipped for that turn.
                PlayerControlGUI playerControl = charDataContainer.ActivePlayer.CreatureGameObject.GetComponent<PlayerControlGUI>();
                try {
                    playerControl.StartNewTurn();
                    playerControl.enabled = true;
                    acg.EnableActions();
                    acg.Show(true);
                    cameraController.GoToTurnView();
                } catch (Exception e) {
                    Debug.Log("Exception occured while loading into battle scene START_TURN?: " + e);
                }
                break;
            case BattleFieldEvent.PAUSE_BATTLE:
                // Disables input and hides the action chooser; unlike START_TURN this is not
                // wrapped in a try.
                playerControl = charDataContainer.ActivePlayer.CreatureGameObject.GetComponent<PlayerControlGUI>();
                playerControl.enabled = false;
                acg.Show(false);
                break;
        }
    }

    private void OnPlayersRewardedEvent(sbyte WinnerId, bool timedOut, RewardsPacketData rewardInfo) {
        ResetSceneInitializer();
    }

    private void ResetSceneInitializer() {
        // Returns counters and flags to their pre-battle values so the next battle's spawns and
        // lobby message count from zero; BattleFieldInitialized is cleared as well.
        battlefieldInfoLoaded = false;
        loadingTasks.Clear();
        receivedCreatureCount = 0;
        characterLoadedCount = 0;
        characterFSMReadyCount = 0;
        PlayerControl = null;
        NpcControl = null;
        initialized = false;
        gameStarted = false;
        loadingLevel = false;
        acg.Cleanup();
        started = false;
        battleField.BattleFieldInitialized = false;
        if (this.activeDialogSession != DialogSession.NULL_SESSION) {
            this.activeDialogSession.ForceStop();
        }
    }

    private void InitCamera() {
        // Destroys any camera object kept from an earlier battle, then finds "Main Camera" in the
        // newly loaded scene and attaches and initialises a fresh CameraController.
        if (MainCamera != null) {
            Destroy(MainCamera);
        }
        MainCamera = GameObject.Find("Main Camera");
        cameraController = MainCamera.AddComponent<CameraController>();
        cameraController.Init();
    }

    private void SpawnCreatures() {
        foreach(GameCreature creature in battleField.Creatures) {
            SpawnCreature(creature);
        }
    }

    private void SpawnCreature(CalvoTra.DuelingBlades.Creature.GameCreature creature) {
        // Dispatches on runtime type; a creature that is neither GamePlayer nor GameNpc is neither
        // spawned nor counted.
        if(creature is GamePlayer) {
            SpawnPlayer(creature as GamePlayer);
        } else if(creature is GameNpc) {
            SpawnNpc(creature as GameNpc);
        }
    }

    private void SpawnPlayer(GamePlayer player) {
            receivedCreatureCount++;

            // The player's existing game object is placed from its battle info before its
            // initialisation task is queued.
            player.CreatureGameObject.transform.position = player.BattleInfo.Position;
            player.CreatureGameObject.transform.rotation = player.BattleInfo.Rotation;

            loadingTasks.Add(new PlayerInitializationTask(this, player));
            attemptStartBattlefield();
    }

    private void CreatureFSMReady() {
        characterFSMReadyCount++;
        Debug.Log("Received Creature FSM ready !");
        attemptSendClientReady();
    }

    private void attemptSendClientReady() {
        Debug.Log("Received client ready:" +  characterLoadedCount + " vs " + battleField.DuelerCount + " fsm ready count: " + characterFSMReadyCount);
        // Example: with DuelerCount 2, after only the player is created the counts are 1 vs 2 and
        // it waits; once the NPC is created the loaded count is 2, and setup runs if the FSM ready
        // count is also at least 2.
        if (!started && characterLoadedCount == battleField.DuelerCount && characterFSMReadyCount >= battleField.DuelerCount) {
            started = true;
            // Input control goes only on the local active player and starts disabled until
            // START_TURN enables it.
            PlayerControlGUI pControl = charDataContainer.ActivePlayer.CreatureGameObject.AddComponent<PlayerControlGUI>();

            // One RequestHandler instance is shared by the player control GUI and acg.
            RequestHandler requestHandler = requestHandlerFactory.createRequesthandler();

            pControl.InitPlayerControlGUI(charDataContainer.ActivePlayer, requestHandler, attackFanFactory, acg, playerService, battleField);
			pControl.ActionChooseTime = battleField.ActionChooseTime;
            acg.SetPlayer(pControl);
            acg.SetRequestHandler(requestHandler);
            pControl.enabled = false;
            
            DialogSession activeDialog = challengersManager.GetActiveIntroDialogSession();
            // Only an NPC challenge that has an intro dialog defers the loaded message to
            // onFinishedDialogSession; every other battle sends it at once.
            if (battleField.BattleType == BattleType.PLAYER_VS_NPC_CHALLENGE && activeDialog != DialogSession.NULL_SESSION) {
                Debug.Log("Doing dialog session!");
                activeDialog.Start(this.PlayerControl, NpcControl, onFinishedDialogSession);
                this.activeDialogSession = activeDialog;
            } else {
                Debug.Log("No dialog session, send start battle!");
                serverConnectionService.SendBattleFieldLoaded();
            }
        }
    }

    private void onFinishedDialogSession() {
        // The session is cleared first so a later resume from pause does not send the loaded
        // message again.
        this.activeDialogSession = DialogSession.NULL_SESSION;
        serverConnectionService.SendBattleFieldLoaded();
    }

    public void OnPlayerCreated(GamePlayer player, GameObject playerGameObject) {
        Debug.Log("On player created!");
        try{
            player.SetGameObject(playerGameObject);
            // Local means the same object as the container's active player.
            Boolean local = player == charDataContainer.ActivePlayer;

            var hud = GameObject.Find("BattleFieldGUI").GetComponentInChildren<BattleRoomHud>();

            // Overwritten by each created player, so with two players the field holds whichever
            // was created last; the intro dialog receives this field.
            PlayerControl = playerGameObject.GetComponent<PlayerControl>();
            PlayerControl.init(player.GetEquippedClass(), player.GetGender());
            
            Debug.Log("charac:  " + charDataContainer.ActivePlayer + " vs " + player);
            // The local player is tracked by the camera as the client, and any other player is set
            // as the enemy on both HUD and camera.
            if (local) {
                cameraController.SetClientPlayer(playerGameObject);
            } else {
                hud.SET_ENEMY(player);
                cameraController.SetClientEnemy(playerGameObject);
            }
            characterLoadedCount++;

            analyticsService.LogBattleStart(this.battleField.BattleType.ToString(), player.PlayerCommonData.Level, player.PlayerCommonData.Ap);

            // Any exception above is logged and swallowed, and it skips the count increment, so
            // the ready check cannot pass for that character.
            attemptSendClientReady();
        }catch (Exception e){
            Debug.LogError("Error on player loaded: " + e);   
        }
    }
    

    /// <summary>
    /// Called from the lobby callback and after every spawn, and it closes any displayed popup on
    /// each call, even when loading does not start.
    /// </summary>
    public void attemptStartBattlefield() {
        Debug.Log("Attempting to start battlefield! " + receivedCreatureCount + " vs " + battleField.DuelerCount + " battlefieldinfo loaded: " + battlefieldInfoLoaded);
        popupService.CloseDisplayedPopup();
        if (!loadingLevel && receivedCreatureCount == battleField.DuelerCount && battlefieldInfoLoaded) {
            loadingLevel = true;

            // Only NPC battles queue an animation loading task over every creature on the
            // battlefield.
            if (battleField.BattleType == BattleType.PLAYER_VS_NPC_CHALLENGE || battleField.BattleType == BattleType.PLAYER_VS_NPC_PRACTICE) {
                loadingTasks.Add(new AnimationLoadingTask(animationLoader, battleField.Creatures.ToArray()));
            }

            // A different level is loaded together with the tasks; for the current level the tasks
            // run in place. The two inserts at index 0 leave the camera task first, so [Player,
            // Npc] becomes [InitCamera, SceneLoaderVisibility, Player, Npc].
            if (levelToLoad != DuelingBladesLevelParser.Parse(Application.loadedLevelName)) {
                loadlevelUtil.LoadLevel(levelToLoad, loadingTasks.ToArray());
            } else {
                loadingTasks.Insert(0, new SceneLoaderVisibilityTask(levelToLoad));
                loadingTasks.Insert(0, new InitCameraTask(MainCamera));
                LoadingStatus loadingStatus = loadingTaskUtil.ExecuteLoadingTasks(loadingTasks.ToArray());
                loadingBar.loadingBarOn("Loading " + DuelingBladesLevelUtil.GetDisplayName(levelToLoad.ToString()), loadingStatus);
                MainCamera.GetComponent<CameraController>().GoToTurnView();
            }

            // Turns off the lobby's battlefield scene GUI and forces the music for the target
            // level.
            GameObject.Find("GUIManager").GetComponent<GUIManager>().EnableGUI<BattleFieldSceneController>(false);
            musicPlayerContainer.ForcePlayMusicScene(levelToLoad);
        }
    }

    private void SpawnNpc(GameNpc npc) {
        // Like the player path, the task is queued before the count rises, so it is already in the
        // list if this spawn completes the count.
        loadingTasks.Add(new NpcInitalizerTask(npc, this, charGeneratorFactory));

        receivedCreatureCount++;
        attemptStartBattlefield();
    }

    public void OnNpcCreated(GameNpc npc, GameObject npcGameObject) {
        // NPCs are always set as the enemy for camera and HUD, and are placed from their battle
        // info after creation.
        npc.CreatureGameObject = npcGameObject;
        cameraController.SetClientEnemy(npcGameObject);
        npcGameObject.transform.position = npc.BattleInfo.Position;
        npcGameObject.transform.rotation = npc.BattleInfo.Rotation;

        NpcControl = npcGameObject.GetComponent<PlayerControl>();
        NpcControl.init(npc.GetEquippedClass(), npc.GetGender());
        var hud = GameObject.Find("BattleFieldGUI").GetComponentInChildren<BattleRoomHud>();
        hud.SET_ENEMY(npc);
        characterLoadedCount++;
        attemptSendClientReady();
    }

    /// <summary>
    /// Only post-loading work: reactivates the camera object and its children once loading
    /// finishes.
    /// </summary>
    private class InitCameraTask : ILoadingTask, IPostLoadingTask {

        private readonly GameObject mainCamera;

        public InitCameraTask(GameObject mainCamera) {
            this.mainCamera = mainCamera;
        }

        public void StartPostLoadingTask() {
            mainCamera.SetActiveRecursively(true);
        }
    }

    /// <summary>
    /// Before loading it activates the player object if inactive and toggles its animation
    /// component off and on; then, for each equipped item whose inventory entry differs from the
    /// generator's template for that slot, it starts an appearance coroutine on the initializer.
    /// After loading it reports the player to OnPlayerCreated.
    /// </summary>
    private class PlayerInitializationTask : ILoadingTask, IPostLoadingTask, IPreLoadingTask {

        private readonly BattleSceneInitializer initializer;
        private readonly GamePlayer player;

        public PlayerInitializationTask(BattleSceneInitializer initializer, GamePlayer player) {
            this.initializer = initializer;
            this.player = player;
        }

        public void StartPreLoadingTask() {
            if (!player.CreatureGameObject.active) {
                player.CreatureGameObject.SetActiveRecursively(true);
                player.CreatureGameObject.animation.enabled = false;
                player.CreatureGameObject.animation.enabled = true;
            }

            Debug.Log("player char gen: " + player.CharacterGenerator.EquippedTemplates.Count);

            foreach(KeyValuePair<EquipSlot, RenderItem> itemPair in player.PlayerInventory.GetEquippedItems(player.GetEquippedClass())) {
                if (player.CharacterGenerator.EquippedTemplates[itemPair.Key] != itemPair.Value) {
                    Debug.Log("Updating Player Render for item slot: " + itemPair.Key);
                    initializer.StartCoroutine(player.CharacterGenerator.SetAppearance(itemPair.Value));
                }
            }

        }

        public void StartPostLoadingTask() {
            initializer.OnPlayerCreated(player, player.CreatureGameObject);
        }
    }

    /// <summary>
    /// The base task builds the NPC from the generator factory at its battle position and rotation;
    /// after the base post-loading step, the object it created is reported to OnNpcCreated.
    /// </summary>
    private class NpcInitalizerTask : SpawnNpcTask {
        private GameNpc npc;
        private BattleSceneInitializer initializer;
        public NpcInitalizerTask(GameNpc npc, BattleSceneInitializer initializer, DuelingBladesCharacterGeneratorFactory generatorFactory) : base(generatorFactory, npc, npc.BattleInfo.Position, npc.BattleInfo.Rotation) {
            this.npc = npc;
            this.initializer = initializer;
        }
        public override void StartPostLoadingTask() {
            base.StartPostLoadingTask();
            initializer.OnNpcCreated(npc, gameCreature.CreatureGameObject);
        }
    }
}
