using System;
using CalvoTra.DuelingBlades.ClassTree;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.LoadLevelUtility;
using CalvoTra.DuelingBlades.MainMenu;
using CalvoTra.DuelingBlades.Missions;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Settings;
using CalvoTra.DuelingBlades.Tutorial.Click;
using CalvoTra.DuelingBlades.Tutorial.MainMenu;
using CalvoTra.DuelingBlades.Tutorial.MainMenu.Actions;
using CalvoTra.UnityCommons.Analytics;
using UnityEngine;

/// <summary>
/// Runs the main-menu tutorial as a set of named states, each built from a serialized template and
/// grouped by building. Start reads saved progress from settings. If the config flag is on,
/// character data exists and progress is not COMPLETED, it registers every state, then either
/// begins fresh at HEADQUARTER_INTRO or force-starts the saved state by its enum name; otherwise
/// the object destroys itself. Menu clicks reach the current state through the static
/// NotifyClickAction, and states record progress through SaveTutorialState.
/// </summary>
public class MainMenuTutorial : TutorialManager {
    /// <summary>
    /// In-memory copy of the MAINMENU_TUTORIAL setting; SaveTutorialState updates both together.
    /// </summary>
    private MainMenuTutorialState currentTutorialState;
    private readonly string COMPLETED_MAIN_MENU_TUTORAIL_KEY = "MainMenuTutorialCompleted";
    private MissionCallbacks missionCallbacks = DuelingBladesInjector.MissionCallbacks;

    /// <summary>
    /// Template groups assigned in the Unity inspector. Init reads a template from each group to
    /// build its states, so every template referenced there must be set.
    /// </summary>
    public HeadquartersActions HeadquartersActionGroup;
    public BlacksmithActions BlacksmithActionsGroup;
    public TrainerHallActions TrainerHallActionGroup;
    public SaveMainMenuStateTemplate saveCompleteState;
    public MainMenuClickActionTemplate ClickEnemiesState;
    public MainMenuClickActionTemplate ClickMerekState;
    public EquipSkillActions EquipSkillActionGroup;

    /// <summary>
    /// Fetched from the injector when the component is created. Start skips the tutorial if this is
    /// null, because the register methods read its ActivePlayer.
    /// </summary>
    private CharactersDataContainer charactersDataContainer = DuelingBladesInjector.CharactersDataContainer;
    private ClassTreeManager classTreeManager = DuelingBladesInjector.ClassTreeManager;
    private SettingsService settings = DuelingBladesInjector.SettingsService;
    private AnalyticsService analyticsService = DuelingBladesInjector.AnalyticsService;

    private static readonly int STARTER_MISSION_ID = 1;

    /// <summary>
    /// Headquarters templates; registerMainMenuTutorial turns them into an enable-building state
    /// and a click state.
    /// </summary>
    [Serializable]
    public class HeadquartersActions {
        public EnableBuildingTemplate HeadquartersBuildingTemplate;
        public MainMenuClickActionTemplate ExitHeadquartersTemplate;
    }

    /// <summary>
    /// Blacksmith templates; registerBuyItemTutorial builds one state from each, including the
    /// WaitBuyStickAction state that saves TRAINER_HALL_INTRO.
    /// </summary>
    [Serializable]
    public class BlacksmithActions {
        public EnableBuildingTemplate BlacksmithBuildingTemplate;
        public MainMenuClickActionTemplate ClickOpenBlacksmith;
        public ActionTemplate WaitLevelLoadedAction;
        public ActionTemplate WaitBuyStickAction;
        public ActionTemplate WaitLevelLoadAfterInn;
        public SaveMainMenuStateTemplate ClickExitInn;
    }

    /// <summary>
    /// Trainer hall templates; ClickAttributeTemplate drives the event-based
    /// WaitSelectTreeAttribute state.
    /// </summary>
    [Serializable]
    public class TrainerHallActions {
        public EnableBuildingTemplate TrainerHallBuildingTemplate;
        public MainMenuClickActionTemplate ClickOpenTrainerHall;
        public ActionTemplate WaitClassTreeLoad;

        public UpdateClassTreeMenuLockTemplate EnterClassTreeSettingsTemplate;
        public ActionTemplate ClickAttributeTemplate;
        public UpdateClassTreeMenuLockTemplate SaveClassTreeSettingsTemplate;

        public SaveMainMenuStateTemplate ClickExitClassTreeTemplate;
        public ActionTemplate WaitLeaveClassTreeTemplate;
    }

    /// <summary>
    /// Skill buying and equipping templates. Its TrainerHallBuildingTemplate is a separate field
    /// from the one in TrainerHallActions, so each can configure the building on its own.
    /// </summary>
    [Serializable]
    public class EquipSkillActions {
        public EnableBuildingTemplate TrainerHallBuildingTemplate;
        public MainMenuClickActionTemplate ClickOpenBuySkillsTemplate;
        public ActionTemplate WaitBuySkillTemplate;
        public MainMenuClickActionTemplate ClickBagTemplate;
        public MainMenuClickActionTemplate ClickSkillFilterTemplate;
        public ActionTemplate WaitEquipSkillTemplate;

        public ActionTemplate WaitExitInnLoadTemplate;
        public ActionTemplate WaitInnLoadTemplate;

        public SaveMainMenuStateTemplate ClickExitInn;
    }

    /// <summary>
    /// Init runs before either setup path, so the states already exist when one is started by name.
    /// </summary>
    private void Start() {
        Debug.Log("Starting new tutorial?!");
        // Read back as the enum, although SaveTutorialState writes it as a byte, so every
        // MainMenuTutorialState value must fit in a byte.
        currentTutorialState = (MainMenuTutorialState) settings.getSetting(typeof(MainMenuTutorialState), Setting.MAINMENU_TUTORIAL);
        // Example: a saved FIGHT_MEREK with the flag on resumes at that state, while with the flag
        // off the object is destroyed whatever the progress.
        if (GameConfig.GetBoolParam("MAINMENU_TUTORIAL_ENABLED") && charactersDataContainer != null && currentTutorialState != MainMenuTutorialState.COMPLETED) {
            // Only progress still at HEADQUARTER_INTRO takes the fresh path, which also calls
            // startTutorial; every other saved value is resumed by name.
            if (currentTutorialState == MainMenuTutorialState.HEADQUARTER_INTRO) {
                Init();
                setupNewTutorial();
                startTutorial();
            } else {
                Init();
                setupSavedTutorial();
            }
        } else {
            Destroy(gameObject);
        }
    }
    
    private void setupSavedTutorial() {
        // The enum's name doubles as the state name, so each resumable MainMenuTutorialState value
        // must match a template's TutorialStateName exactly.
        ForceStartState(currentTutorialState.ToString(), delay: 0f);
        prepareTutorial();
    }

    /// <summary>
    /// Sets progress in memory only; nothing reaches settings until a state calls
    /// SaveTutorialState.
    /// </summary>
    private void setupNewTutorial() {
        currentTutorialState = MainMenuTutorialState.HEADQUARTER_INTRO;
        prepareTutorial();
        DontDestroyOnLoad(this);
    }


    /// <summary>
    /// String overload for UI hooks. Enum.Parse is case-sensitive and throws ArgumentException for
    /// a name that is not a MenuClickAction member.
    /// </summary>
    public static void NotifyClickAction(string menuClickActionName) {
        MenuClickAction menuClickAction = (MenuClickAction) Enum.Parse(typeof(MenuClickAction), menuClickActionName);
        NotifyClickAction(menuClickAction);
    }

    /// <summary>
    /// Finds the tutorial by the GameObject name MainMenuTutorial, so this does nothing once that
    /// object is destroyed or if it was never created. The click finishes the current state only if
    /// that state is a MainMenuClickAction expecting this exact click; any other click is ignored.
    /// </summary>
    public static void NotifyClickAction(MenuClickAction menuClickAction) {
        GameObject tutorialManager = GameObject.Find("MainMenuTutorial");
        if (tutorialManager != null) {
            MainMenuTutorial mainMenuTutorial = tutorialManager.GetComponent<MainMenuTutorial>();
            MainMenuClickAction mainMenuClickAction = mainMenuTutorial.currentState as MainMenuClickAction;
            if (mainMenuClickAction != null && mainMenuClickAction.IsClickAction(menuClickAction)) {
                mainMenuTutorial.OnFinishedState(mainMenuClickAction.DelayNextState);
            }
        }
    }

    /// <summary>
    /// Registers every state up front, whichever one runs first; the last three belong to no
    /// template group.
    /// </summary>
    protected override void Init() {
        base.Init();
        registerMainMenuTutorial();
        registerBuyItemTutorial();
        registerTrainerHallTutorial();
        registerEquipTutorial();
        registerTutorialState(new MainMenuClickActionImpl<MainMenuClickActionTemplate>(ClickEnemiesState));
        registerTutorialState(new MainMenuClickActionImpl<MainMenuClickActionTemplate>(ClickMerekState));
        registerTutorialState(new SaveMainMenuState(saveCompleteState, this));
    }

    private void registerMainMenuTutorial() {
        registerTutorialState(new EnableBuilding(HeadquartersActionGroup.HeadquartersBuildingTemplate, this));
        registerTutorialState(new MainMenuClickActionImpl<MainMenuClickActionTemplate>(HeadquartersActionGroup.ExitHeadquartersTemplate));
    }

    private void registerBuyItemTutorial() {
        registerTutorialState(new EnableBuilding(BlacksmithActionsGroup.BlacksmithBuildingTemplate, this));
        registerTutorialState(new MainMenuClickActionImpl<MainMenuClickActionTemplate>(BlacksmithActionsGroup.ClickOpenBlacksmith));
        registerTutorialState(new WaitLevelLoadAction(BlacksmithActionsGroup.WaitLevelLoadedAction));
        // ActivePlayer is read once here and the state keeps what it received, so a later change
        // of active player is not seen by this state.
        registerTutorialState(new WaitBuyStickAction(BlacksmithActionsGroup.WaitBuyStickAction, this, charactersDataContainer.ActivePlayer));
        registerTutorialState(new WaitLevelLoadAction(BlacksmithActionsGroup.WaitLevelLoadAfterInn));
        registerTutorialState(new SaveMainMenuState(BlacksmithActionsGroup.ClickExitInn, this));
    }

    private void registerTrainerHallTutorial() {
        registerTutorialState(new EnableBuilding(TrainerHallActionGroup.TrainerHallBuildingTemplate, this));
        registerTutorialState(new MainMenuClickActionImpl<MainMenuClickActionTemplate>(TrainerHallActionGroup.ClickOpenTrainerHall));
        registerTutorialState(new WaitLevelLoadAction(TrainerHallActionGroup.WaitClassTreeLoad));
        // Gets the injected class tree manager so the state can subscribe to its attribute event.
        registerTutorialState(new WaitSelectTreeAttribute(TrainerHallActionGroup.ClickAttributeTemplate, classTreeManager, this));
        registerTutorialState(new SaveMainMenuState(TrainerHallActionGroup.ClickExitClassTreeTemplate, this));
        registerTutorialState(new WaitLevelLoadAction(TrainerHallActionGroup.WaitLeaveClassTreeTemplate));
    }

    private void registerEquipTutorial() {
        registerTutorialState(new EnableBuilding(EquipSkillActionGroup.TrainerHallBuildingTemplate, this));
        registerTutorialState(new MainMenuClickActionImpl<MainMenuClickActionTemplate>(EquipSkillActionGroup.ClickOpenBuySkillsTemplate));
        registerTutorialState(new WaitLevelLoadAction(EquipSkillActionGroup.WaitInnLoadTemplate));
        // Constructor argument order differs between states: player before manager here, but
        // manager before player for WaitBuyStickAction.
        registerTutorialState(new WaitBuySkillAction(EquipSkillActionGroup.WaitBuySkillTemplate, charactersDataContainer.ActivePlayer, this));
        registerTutorialState(new MainMenuClickActionImpl<MainMenuClickActionTemplate>(EquipSkillActionGroup.ClickBagTemplate));
        registerTutorialState(new SkillsFilterClickAction(EquipSkillActionGroup.ClickSkillFilterTemplate));
        registerTutorialState(new WaitEquipSkillAction(EquipSkillActionGroup.WaitEquipSkillTemplate, charactersDataContainer.ActivePlayer, this));
        registerTutorialState(new SaveMainMenuState(EquipSkillActionGroup.ClickExitInn, this));
        registerTutorialState(new WaitLevelLoadAction(EquipSkillActionGroup.WaitExitInnLoadTemplate));
    }

    /// <summary>
    /// Needs an object named MainMenuCamera in the scene, or the next line throws. BroadcastMessage
    /// reaches every component on it and its children, and by default logs an error when no
    /// receiver handles the message.
    /// </summary>
    private void prepareTutorial() {
        GameObject mainMenuCameraObject = GameObject.Find("MainMenuCamera");
        mainMenuCameraObject.BroadcastMessage("DisableMainMenuSelectGUI");
        mainMenuCameraObject.BroadcastMessage("DisableBattleButton");
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Updates settings and the in-memory progress, then logs analytics with the seconds since
    /// tutorialStartTime: realtimeSinceStartup 95.0 with a start of 20.0 logs 75.0. Passing true
    /// destroys the whole tutorial GameObject.
    /// </summary>
    internal void SaveTutorialState(MainMenuTutorialState mainMenuTutorialState, bool destroy) {
        Debug.Log("Saving MainMenu tutorial state: " + mainMenuTutorialState + " destroy " + destroy);
        // Stored as a byte; Start turns it back into the enum through getSetting with the enum
        // type.
        settings.UpdateSetting(Setting.MAINMENU_TUTORIAL, (byte) mainMenuTutorialState);
        currentTutorialState = mainMenuTutorialState;

        analyticsService.LogTutorialState("MainMenuTutorial", mainMenuTutorialState.ToString(), Time.realtimeSinceStartup - tutorialStartTime);

        if (destroy) {
            Destroy(gameObject);
        }
    }
}
