/*
 * Drives the battle scene from setup to exit. Init connects battle field and reward events, HUD
 * requests, slot machine exit and the global after-battle cleanup to local handlers, and OnDestroy
 * removes them once Init has run. Turn events are relayed as broadcast messages to the
 * BattleFieldGUI object. A reward ends the fight: it records the time, stops skill effects, hides
 * the camera, shows results and posts analytics and social actions. Leaving either plays an outro
 * dialog for a won NPC challenge or goes straight to the lobby or main menu, and a spin request
 * made after the two-minute loot window shows an error whose confirm exits the battle.
 */
using System;
using System.Linq;
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.BattleRoom.PacketData;
using CalvoTra.DuelingBlades.Challengers;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.DuelingBlades.Facebook.OpenGraph;
using CalvoTra.DuelingBlades.GUIUtility;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.LoadLevelUtility;
using CalvoTra.DuelingBlades.NewContent;
using CalvoTra.DuelingBlades.Npc;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Popup_Window.Options;
using CalvoTra.UnityCommons.Analytics;
using CalvoTra.UnityCommons.Util;
using CalvoTra.UnityCommons.Util.Loading;
using CalvoTra.DuelingBlades.SlotMachine;
using UnityEngine;
using Object = UnityEngine.Object;
using CalvoTra.DuelingBlades.Player.Animation;
using CalvoTra.DuelingBlades.BattleLobby;
using PlayerPrefs = UnityEngine.PlayerPrefs;

[ExecuteInEditMode]
public class BattleFieldSceneController : GUIController
{

    public string GamePausedStyle;

    
    private GameObject battleFieldGUI;
    private BattleRoomHud battleRoomHud;

    private BattleRoomCallbacks.BattleFieldEventReceivedEvent OnBattleFieldEvent;

    public readonly static int TIME_TO_WAIT_FOR_RECONNECT  = 60;

    public GameObject ReadyTextPrefab;

    private GUIStateService guiState = DuelingBladesInjector.GUIStateService;
    private BattleRoomCallbacks battleRoomCallbacks = DuelingBladesInjector.BattleRoomCallbacks;
    private BattleField battleField = DuelingBladesInjector.BattleField;
    private CharactersDataContainer charactersDataContainer = DuelingBladesInjector.CharactersDataContainer;
    private ILoadLevelUtil loadLevelUtil = DuelingBladesInjector.ILoadLevelUtil;
    private PopupService popupService = DuelingBladesInjector.PopupService;
    private AnimationLoader animationLoader = DuelingBladesInjector.AnimationLoader;
    private AnalyticsService analyticsService = DuelingBladesInjector.AnalyticsService;
    private MusicPlayerContainer musicPlayerContainer = DuelingBladesInjector.MusicPlayerContainer;
    private ChallengersManager challengersManager = DuelingBladesInjector.ChallengersManager;
    private GUIStateService guiStateService = DuelingBladesInjector.GUIStateService;
    private BattleLobbyRoom battleLobbyRoom = DuelingBladesInjector.BattleLobbyRoom;
    private PlatformService platformService = DuelingBladesInjector.PlatformService;
    private SlotMachineService slotMachineService = DuelingBladesInjector.SlotMachineService;
    private NewContentService newContentService = DuelingBladesInjector.NewContentService;

    /// <summary>
    /// 120000 ms is two minutes, the window RequestSpinInfo allows after the reward arrives.
    /// </summary>
    private const int EXPIRE_LOOT_TIME_MS = 120000;

    private bool RequestedSpin;

    /// <summary>
    /// Epoch milliseconds when the reward arrived. While it is still 0, any current time is far
    /// past the window, so a spin request is refused.
    /// </summary>
    private long timeReceivedReward;
    
    public override void Init()
    {
        // The delegate is kept in a field so the same instance can be unsubscribed in OnDestroy.
        OnBattleFieldEvent = HandleBattleFieldEvent;
        battleRoomCallbacks.OnBattleRewardEvent += OnReceivedBattleReward;
        // Needs a scene object named "BattleFieldGUI" that carries a BattleRoomHud.
        battleFieldGUI = GameObject.Find("BattleFieldGUI");
        battleRoomHud = battleFieldGUI.GetComponent<BattleRoomHud>();
        if (battleRoomCallbacks != null)
        {
            battleRoomCallbacks.OnBattleFieldEvent += OnBattleFieldEvent;

            battleRoomHud.RequestExitBattle += ExitBattle;
            battleRoomHud.RequestSpinInformation += RequestSpinInfo;
            slotMachineService.OnRequestExitSlotMachine += ExitBattle;
            GlobalEventManager.OnCleanAfterBattle += ExitBattle;
        }
        // OnDestroy detaches handlers only when this flag is set.
        initialized = true;
    }
    
    /** ACTIONS **/
    private void RequestSpinInfo()
    {
        // Example: the reward arrives at T. A request at T+130000 gives 130000 > 120000 and shows
        // the error, with a confirm that exits. A request at T+60000 asks for the slot machine
        // settings.
        if(DateUtil.CurrentEpocTimeMillis() - timeReceivedReward > EXPIRE_LOOT_TIME_MS)
        {
            popupService.DisplayError("Your loot expired after 2 minutes! Loot faster next time...", 
                new ExitBattleOnConfirm(this));
            return;
        }

        slotMachineService.RequestSlotMachineSettings();
    }

    
    private bool initialized;

    void OnDestroy()
    {
        if (initialized)
        {
            Debug.Log("About to destroy BattleScene callbacks!");
            // Any exception while detaching is caught and only logged, so destruction carries on.
            try
            {
                if (battleRoomCallbacks != null)
                {
                    battleRoomCallbacks.OnBattleFieldEvent -= OnBattleFieldEvent;
                    battleRoomCallbacks.OnBattleRewardEvent -= OnReceivedBattleReward;
                    battleRoomHud.RequestExitBattle -= ExitBattle;
                    slotMachineService.OnRequestExitSlotMachine -= ExitBattle;
                    GlobalEventManager.OnCleanAfterBattle -= ExitBattle;
                }
            }
            catch (Exception)
            {
                Debug.Log("BattleFieldSceneControlelr failed to cleanup UI events, probably because app shutting down?");
            }
        }

    }

    private GameObject mainCameraCache;
    private CameraController cameraController;
    

    private float battleStartTime;

    private bool isWinner = false;
    
    private void HandleBattleFieldEvent(BattleFieldEvent battleFieldEvent)
    {
        Debug.Log("Received battlefield event: " + battleFieldEvent);
        // The camera is looked up lazily on the first event. OnReceivedBattleReward and
        // PlayOutroDialog use this cache without looking it up again.
        if (mainCameraCache == null)
        {
            mainCameraCache = GameObject.Find("Main Camera");
            cameraController = mainCameraCache.GetComponent<CameraController>();
        }

        switch (battleFieldEvent)
        {
            case BattleFieldEvent.READY_MESSAGE:
                Instantiate(ReadyTextPrefab);
                // Battle start time, read later by LogBattleResults to compute the fight's
                // duration.
                battleStartTime = Time.realtimeSinceStartup;
                break;
            case BattleFieldEvent.FIGHT_MESSAGE:
                break;
            case BattleFieldEvent.START_TURN:
                displayPreviousTurnTexts();
                // BroadcastMessage calls the named method on every component of BattleFieldGUI and
                // its children, here passing the choose time and then the turns left.
                battleFieldGUI.BroadcastMessage("TURN_STARTED", battleField.ActionChooseTime);
                battleFieldGUI.BroadcastMessage("SET_TURNS_LEFT", battleField.TurnsLeft);
                break;
            case BattleFieldEvent.ACTIONS_REGISTERED:
                battleFieldGUI.BroadcastMessage("ACTION_CHOOSE_END");
                break;
        }

    }

    /**
     * This method is to be called at the beginning of the turn, so we can have result animations
     * (ex: text showing player got attacked for 5 damage, etc.) playing while we animate the
     * actions from the previous turn.
     */
    private void displayPreviousTurnTexts()
    {
        foreach (var creature in battleField.Creatures)
        {
            creature.CreatureGameObject.GetComponent<PlayerControl>().LaunchDamageTexts();
        }
    }

    void OnReceivedBattleReward(
         SByte WinnerId,
        bool timedOut,
        RewardsPacketData rewardInfo){

        // Start of the loot window checked by RequestSpinInfo.
        timeReceivedReward = DateUtil.CurrentEpocTimeMillis();
            foreach (var creature in battleField.Creatures)
            {
                creature.BattleInfo.AffectingSkills.StopAllAffectingSkills();
            }
            // Hiding the camera relies on an earlier battle field event having filled
            // mainCameraCache.
            mainCameraCache.SetActiveRecursively(false);
            battleRoomHud.DisplayResultsInfo(WinnerId, timedOut, rewardInfo);

            CalvoTra.DuelingBlades.BattleRoom.BattleResultStates battleResult = BattleResultStatusUtil.GetBattleResult(WinnerId,
                charactersDataContainer.ActivePlayer.BattleInfo.BattlefieldCharIndex);

            // Only a plain VICTORY counts for isWinner, not TIMES_UP_VICTORY. ExitBattle reads it
            // to decide on the outro dialog.
            isWinner = battleResult == CalvoTra.DuelingBlades.BattleRoom.BattleResultStates.VICTORY;

            LogBattleResults(battleResult);
            AttemptPostOpenGraphAction(WinnerId);
            CheckPostWallActions(battleResult);
    }

    private void CheckPostWallActions(CalvoTra.DuelingBlades.BattleRoom.BattleResultStates battleResult)
    {
        // Wall feeds apply only to normal battles won outright. The loser is the first GamePlayer
        // whose char index differs from the local player's.
        if (battleField.BattleType == BattleType.NORMAL
            && battleResult == CalvoTra.DuelingBlades.BattleRoom.BattleResultStates.VICTORY)
        {
            GamePlayer winner = charactersDataContainer.ActivePlayer;
            GamePlayer loser =
                battleField.Creatures.OfType<GamePlayer>()
                    .FirstOrDefault(c => c.BattleInfo.BattlefieldCharIndex!=winner.BattleInfo.BattlefieldCharIndex);

            // Example: loser at level 15 and winner at level 10 gives 5, which reaches the
            // threshold and shows the epic feed. That check comes first, so a perfect win over a
            // much stronger foe still shows only the epic feed.
            if (loser.PlayerCommonData.Level - winner.PlayerCommonData.Level >= 5)
            {

                platformService.ShowEpicVictoryFeed();
            }

            else if (winner.BattleInfo.PlayerStatus.CurrentHp == winner.BattleInfo.PlayerStatus.MaxHp)
            {

                platformService.ShowPerfectVictoryFeed();
            }
        }
    }

    private void AttemptPostOpenGraphAction(sbyte winnerId)
    {
        CalvoTra.DuelingBlades.BattleRoom.BattleResultStates battleResult = BattleResultStatusUtil.GetBattleResult(winnerId,
            charactersDataContainer.ActivePlayer.BattleInfo.BattlefieldCharIndex);

        // Unlike the wall feeds, Open Graph posting also accepts a time-out win.
        if (battleResult == CalvoTra.DuelingBlades.BattleRoom.BattleResultStates.VICTORY || battleResult == CalvoTra.DuelingBlades.BattleRoom.BattleResultStates.TIMES_UP_VICTORY)
        {

            if (battleField.BattleType == BattleType.PLAYER_VS_NPC_CHALLENGE)
            {
                GameNpc npc = battleField.Creatures.OfType<GameNpc>().FirstOrDefault();
                // Only a non-empty alias is posted; a missing NPC or an empty alias is just
                // logged.
                if (npc != null && npc.Template.OpenGraphAlias != string.Empty)
                {
                    platformService.PostOpenGraphAction(new FbOpenGraphDefeatAction(npc.Template.OpenGraphAlias));
                }
                else
                {
                    Debug.Log("Defeanted NPC, but no Open Graph action to post? npcnull=" + (npc == null));
                }
            }
            else if (battleField.BattleType == BattleType.NORMAL)
            {
                Debug.Log("Posting Win Open Graph PVP action");
                platformService.PostOpenGraphAction(new FbOpenGraphWinPvpAction());
            }
        }
    }

    private void LogBattleResults(CalvoTra.DuelingBlades.BattleRoom.BattleResultStates battleResult)
    {
        GamePlayer localGamePlayer = charactersDataContainer.ActivePlayer;
        // The presence of any NPC picks PvE logging; otherwise the battle is logged as PvP. The
        // last argument is the seconds since READY_MESSAGE.
        GameNpc npc = battleField.Creatures.OfType<GameNpc>().FirstOrDefault();
        if (npc != null)
        {

            analyticsService.LogPveBattleResults(battleField.BattleType.ToString(),
                npc.Template.Name.Replace(" ", String.Empty),
                battleResult.ToString(),
                localGamePlayer.PlayerCommonData.PlayerClassTemplate.PlayerClass.ToString(),
                localGamePlayer.BattleInfo.PlayerStatus.GetHpPercent().ToString(),
                Time.realtimeSinceStartup - battleStartTime);

        }
        else
        {
            GamePlayer opponent =
            battleField.Creatures.OfType<GamePlayer>().FirstOrDefault(p => p != localGamePlayer);
            analyticsService.LogPvpBattleResults(battleField.BattleType.ToString(),
                battleResult.ToString(),
                localGamePlayer.PlayerCommonData.PlayerClassTemplate.PlayerClass.ToString(),
                opponent.PlayerCommonData.PlayerClassTemplate.PlayerClass.ToString(),
                localGamePlayer.BattleInfo.PlayerStatus.GetHpPercent().ToString(),
                Time.realtimeSinceStartup - battleStartTime);    
        }

    }

    private void ExitBattle()
    {
        DialogSession dialogoutro = challengersManager.GetActiveOutroDialogSession();
        Debug.Log("Dialog session: " + (dialogoutro == DialogSession.NULL_SESSION) + " is winner: " + isWinner);
        // The outro plays only when all three hold: an NPC challenge, a real session rather than
        // NULL_SESSION, and isWinner.
        if (battleField.BattleType == BattleType.PLAYER_VS_NPC_CHALLENGE &&
            dialogoutro != DialogSession.NULL_SESSION && isWinner)
        {
            PlayOutroDialog(dialogoutro);
        }
        else
        {
            ExitBattleLevel();
        }
    }

    private void PlayOutroDialog(DialogSession dialogSession)
    {
        PlayerControl playerDialogControl = null;
        PlayerControl enemyDialogControl = null;
        // Each creature is reset to its start pose. GamePlayers fill the player slot and every
        // other creature fills the enemy slot, so with several of one kind the last one wins.
        foreach (GameCreature gameCreature in battleField.Creatures)
        {
           
            setupForDialog(gameCreature);
           
           if (gameCreature is GamePlayer)
            {
                playerDialogControl = gameCreature.CreatureGameObject.GetComponent<PlayerControl>();
            }
            else
            {
                enemyDialogControl = gameCreature.CreatureGameObject.GetComponent<PlayerControl>();
            }
        }
      

        // The camera hidden at reward time is turned back on and moved to the turn view, and
        // ExitBattleLevel is passed to the dialog session.
        mainCameraCache.SetActiveRecursively(true);
        mainCameraCache.GetComponent<CameraController>().GoToTurnView();
       
        dialogSession.Start(playerDialogControl, enemyDialogControl, ExitBattleLevel);
    }

    private void setupForDialog(GameCreature gameCreature)
    {
        gameCreature.CreatureGameObject.transform.position = gameCreature.BattleInfo.StartPosition;
        gameCreature.CreatureGameObject.transform.rotation = gameCreature.BattleInfo.StartRotation;
        gameCreature.CreatureGameObject.GetComponent<PlayerControl>().DoIdle();
    }

    private void ExitBattleLevel()
    {
        // The same lazy lookup as in HandleBattleFieldEvent, for when no battle field event
        // arrived first.
        if (mainCameraCache == null)
        {
            mainCameraCache = GameObject.Find("Main Camera");
            cameraController = mainCameraCache.GetComponent<CameraController>();
        }
        cameraController.Cleanup();
        mainCameraCache.SetActiveRecursively(false);

        // Only a normal battle started while in the lobby returns to the lobby; every other case
        // goes to the main menu, and main menu music is forced in both.
        GUIType guiType = battleField.BattleType == BattleType.NORMAL && battleLobbyRoom.IsInLobby ? GUIType.Lobby : GUIType.MainMenu;

        musicPlayerContainer.ForcePlayMusicScene(DuelingBladesLevel.MainMenu);
        if (guiType == GUIType.MainMenu)
        {
            loadMainMenu();
        }
        else
        {
            loadLobbyRoom();
        }
    }

    void loadLobbyRoom()
    {
        // The lobby path keeps the loaded player but cleans up and removes its PlayerControlGUI
        // component.
        guiManager.EnableGUI<LobbyController>(LobbyEnabledCallback);

        PlayerControlGUI playerControlGUI = charactersDataContainer.ActivePlayer.CreatureGameObject.GetComponent<PlayerControlGUI>();
        playerControlGUI.Cleanup();
        Destroy(playerControlGUI);
    }

    private void LobbyEnabledCallback(LobbyController lobbyController)
    {
        lobbyController.InitializeLobbyPlayers();
    }

    void loadMainMenu()
    {
        // The main menu path clears lobby info and loaded players, then destroys each NPC object
        // after the rate-app check.
        battleLobbyRoom.ClearBattleLobbyInfo();

        //Cleanup data containers
        charactersDataContainer.DestroyLoadedPlayers();

        foreach (GameNpc gameNpc in battleField.Creatures.OfType<GameNpc>())
        {
            PromptRateApp(gameNpc);

            Destroy(gameNpc.CreatureGameObject);
        }

        guiManager.EnableGUI<MainMenuGUIConnector>(OnMainMenuLoaded);
    }

    private void PromptRateApp(GameNpc npc)
    {
        // The PlayerPrefs key is written before the event fires, so the notification happens at
        // most once while that key exists.
        if (npc.Template.Id == 5 && !PlayerPrefs.HasKey("PROMPTED_RATE_APP"))
        {
            PlayerPrefs.SetInt("PROMPTED_RATE_APP", 1);
            AppiraterPlugin.NotifySignificantEvent();
        }
    }

    private void OnMainMenuLoaded(MainMenuGUIConnector mainMenuGuiConnector)
    {
        // The quest window and the AP check appear only outside the tutorial and with no new
        // content. Example: with AP_COST_TO_BATTLE_AI at 10 and Ap at 10, the need-AP popup shows.
        if (!guiStateService.IsTutorialActive && !newContentService.IsAnyNewContent)
        {
            mainMenuGuiConnector.ShowQuestWindow();
            if (charactersDataContainer.ActivePlayer.PlayerCommonData.Ap <= GameConfig.GetIntParam("AP_COST_TO_BATTLE_AI"))
            {
                popupService.DisplayNeedAp();
            }
        }
    }

    /// <summary>
    /// Popup button that exits the battle and then closes the popup. RequestSpinInfo uses it for
    /// the expired-loot error.
    /// </summary>
    private class ExitBattleOnConfirm : ButtonOption
    {
        private readonly BattleFieldSceneController battleFieldSceneController;
        
        public ExitBattleOnConfirm(BattleFieldSceneController battleFieldSceneController) : base(ButtonOptionType.CLOSE_POPUP)
        {
            this.battleFieldSceneController = battleFieldSceneController;
        }

        public override void HandleEvent()
        {
            battleFieldSceneController.ExitBattle();
            battleFieldSceneController.popupService.CloseDisplayedPopup();
        }
    }
}
