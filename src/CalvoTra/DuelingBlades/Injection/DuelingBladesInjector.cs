/*
 * Builds one shared instance of each game service, data container, callback set and network
 * object, keeps it in a static field, and hands it out through a static read-only property, so the
 * rest of the game reaches these objects without constructing its own. Most objects are created by
 * static field initializers and the static constructor. A few are components that exist only on
 * the scene's game container object, and these are fetched later. InitializeInjector must be
 * called once the scene is loaded: it fetches those components, links the objects to one another
 * by assigning their public fields, loads the XML static data, and then calls each object's Init
 * in a fixed order.
 */
using CalvoTra.DuelingBlades.ClassTree;
using CalvoTra.DuelingBlades.DataContainers;
using System;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Client;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.UnityCommons.Util.Loading;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Network.ResponseService;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades.LoadLevelUtility;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.UnityCommons.Analytics;
using CalvoTra.DuelingBlades.Inn.SliderItems;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.BattleRoom.AttackFan;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.DuelingBlades.Player.Items;
using UnityEngine;
using CalvoTra.DuelingBlades.Player.Animation;
using CalvoTra.DuelingBlades.BattleRoom.Managers;
using CalvoTra.DuelingBlades.Quest;
using CalvoTra.DuelingBlades.Friends;
using CalvoTra.Duelingblades.Friends;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Player.Settings;
using CalvoTra.DuelingBlades.Mail;
using CalvoTra.DuelingBlades.Player.Action;
using CalvoTra.DuelingBlades.GUIUtility.Tooltip;
using CalvoTra.DuelingBlades.MainMenu.gui.Missions;
using CalvoTra.DuelingBlades.Inn.gui.ActionHandler;
using CalvoTra.DuelingBlades.Diamonds;
using CalvoTra.DuelingBlades.MainMenu;
using CalvoTra.DuelingBlades.Challengers;
using CalvoTra.DuelingBlades.Missions;
using CalvoTra.DuelingBlades.Notifications;
using CalvoTra.DuelingBlades.Rank;
using CalvoTra.DuelingBlades.Admin;
using CalvoTra.DuelingBlades.SlotMachine;
using CalvoTra.DuelingBlades.NewContent;
using CalvoTra.DuelingBlades.Purchase;
using CalvoTra.DuelingBlades.BattleLobby;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.GUIUtility;
using CalvoTra.DuelingBlades.Player.Control;


namespace CalvoTra.DuelingBlades.Injection
{
    /// <summary>
    /// Works as a static service locator. Every field and property is static, so all callers share
    /// the same instances. Where one static initializer reads another field, the textual order of
    /// the fields matters.
    /// </summary>
    public class DuelingBladesInjector
    {
        /// <summary>
        /// Network objects. InjectDependencies links them into a chain: the connection holds the
        /// client packet service and the server packet handler; the handler holds the server packet
        /// factory and the request service; the request service points back to the connection.
        /// </summary>
        private static DuelingBladesServerRequestFactory serverRequestFactory = new DuelingBladesServerRequestFactory();
        /// <summary>
        /// Each packet factory receives its own ProtocolImpl at construction. The server packet
        /// handler gets a third, separate instance in InjectDependencies.
        /// </summary>
        private static DuelingBladesServerPacketFactory serverPacketFactory = new DuelingBladesServerPacketFactory(new ProtocolImpl());
        private static ServerRequestService serverRequestService = new ServerRequestService();
        private static DuelingBladesServerPacketHandler serverPacketHandler = new DuelingBladesServerPacketHandler();
        private static DuelingBladesClientPacketService clientPacketService = new DuelingBladesClientPacketService();
        private static DuelingBladesClientPacketFactory clientPacketFactory = new DuelingBladesClientPacketFactory(new ProtocolImpl());
        /// <summary>
        /// The field is typed as ConnectionImpl, and InjectDependencies assigns the two packet
        /// fields through that type. Callers only ever see the object as IConnection through the
        /// property below.
        /// </summary>
        private static ConnectionImpl connection = new DuelingBladesConnection(new SocketProvider());
        private static ServerConnectionService serverConnectionService = new ServerConnectionService();

        /// <summary>
        /// Static data containers, each built with its own XMLParser. None of them holds loaded
        /// data until LoadStaticData calls LoadXMLData on it during InitializeInjector.
        /// Constructing them here only prepares the parser.
        /// </summary>
        private static AppearanceTemplateData appearanceTemplateData = new AppearanceTemplateData(new XMLParser());
        private static ItemTemplateDataImpl itemTemplateData = new ItemTemplateDataImpl(new XMLParser());
        private static BattleFieldDataImpl battleFieldData = new BattleFieldDataImpl(new XMLParser());
        private static SkillDataImpl skillData = new SkillDataImpl(new XMLParser());
        private static PopupWindowTemplateDataImpl popupWindowTemplateData = new PopupWindowTemplateDataImpl(new XMLParser());
        private static PlayerExpDataImpl expData = new PlayerExpDataImpl(new XMLParser());
        private static PlayerClassDataImpl playerClassData = new PlayerClassDataImpl(new XMLParser());
        private static NpcDataImpl npcData = new NpcDataImpl(new XMLParser());
        private static ClassTreeDataImpl classTreeData = new ClassTreeDataImpl(new XMLParser());
        private static MissionDataImpl missionData = new MissionDataImpl(new XMLParser());
        private static ChallengersDataImpl challengersData = new ChallengersDataImpl(new XMLParser());
        private static ShopDataImpl shopDataImpl = new ShopDataImpl(new XMLParser());
        private static NotificationDataImpl notificationData = new NotificationDataImpl(new XMLParser());
        private static AnimationTemplateDataImpl animationTemplateDataImpl = new AnimationTemplateDataImpl(new XMLParser());
        private static TestedAndroidDevicesDataImpl testedAndroidDevicesData = new TestedAndroidDevicesDataImpl(new XMLParser());

        private static ItemFactoryImpl itemFactoryImpl = new ItemFactoryImpl();

        private static PlayerFactoryImpl playerFactory = new PlayerFactoryImpl();

        private static DuelingBladesLoadLevelUtil loadLevelUtil = new DuelingBladesLoadLevelUtil();

        /// <summary>
        /// Static initializers run in textual order, so this field must stay above
        /// attackFanFactory, whose initializer reads it. If it were moved below, the attack fan
        /// factory would be constructed with null.
        /// </summary>
        private static CalvoTra.UnityCommons.MeshFactory.IMeshFactory meshFactory = new CalvoTra.UnityCommons.MeshFactory.MeshFactory();

        private static AttackFanFactory attackFanFactory = new AttackFanFactory(meshFactory);
        private static SliderItemFactoryLogicImpl sliderItemFactoryLogic = new SliderItemFactoryLogicImpl();

        private static ActionShortcutsConfig actionShortcutsConfig = new ActionShortcutsConfig();

        /// <summary>
        /// Built with an XMLParser like the data containers above, but LoadStaticData does not load
        /// it. The injector only constructs it and exposes it through the GameConfig property.
        /// </summary>
        private static GameConfig gameConfig = new GameConfig(new XMLParser());

        private static LoadCharacterElementTaskFactory loadCharElementTaskFactory = new LoadCharacterElementTaskFactory();

        private static AnimationLoaderImpl animationLoader = new AnimationLoaderImpl();

        private static GUIStateService guiStateService = new GUIStateService();

        private static LoadingTaskUtil loadingTaskUtil = new LoadingTaskUtil();
        /// <summary>
        /// Left null here and filled by CreateSingletons from the game container's components.
        /// Until InitializeInjector runs, the PopupWindow property returns null.
        /// </summary>
        private static PopupWindow popupWindow;
        private static DuelingBladesCharacterGeneratorFactory dbCharGeneratorFactory = new DuelingBladesCharacterGeneratorFactory();
        private static CharactersDataContainer charDataContainer = new CharactersDataContainer();
        private static DragManager dragManager;
        private static LoadingBar loadingBar = new LoadingBar();

        private static ClickHandler clickHandler;
        private static DuelingBladesAnalyticsService analyticsService = new DuelingBladesAnalyticsService();
        private static MusicPlayerContainer musicPlayerContainer = new MusicPlayerContainer();
        /// <summary>
        /// Also a game container component, fetched in CreateSingletons. It is injected into the
        /// turn manager, action factory, item service and item effects service, which keep whatever
        /// value it had when they were wired.
        /// </summary>
        private static GlobalTimer globalTimer;
        /// <summary>
        /// Fetched from the game container in CreateSingletons. It is passed to the popup service
        /// and the mail window item factory during wiring.
        /// </summary>
        private static ImageDownloader imageDownloader;
        /// <summary>
        /// Assigned by the static constructor through CreateFacebookConnect, not by an initializer.
        /// That makes it available before InitializeInjector.
        /// </summary>
        private static FacebookConnect facebookConnect;
        private static GameCenterConnect gameCenterConnect = new GameCenterConnect();
        private static CharacterCreationCallbacks characterCreationCallbacks = new CharacterCreationCallbacks();
        private static BattleLobbyCallbacks lobbyCallbacks = new BattleLobbyCallbacks();
        private static BattleRoomCallbacks battleRoomCallbacks = new BattleRoomCallbacks();
        private static FriendCallbacks friendsCallbacks = new FriendCallbacks();
        private static MissionCallbacks missionCallbacks = new MissionCallbacks();
        private static RankServiceCallbacks rankServiceCallbacks = new RankServiceCallbacks();
        private static ClassTreeCallbacks classTreeCallbacks = new ClassTreeCallbacks();
        private static ServerConnectionCallbacks serverConnectionCallbacks = new ServerConnectionCallbacks();

        private static BattleLobbyRoom lobbyRoom = new BattleLobbyRoom();

        private static BattleField battleField = new BattleField();
        /// <summary>
        /// Also assigned in the static constructor. Here it is an IosService built around the
        /// Facebook connection, the character data container, the Game Center connection and the
        /// popup service.
        /// </summary>
        private static PlatformService platformService;
        private static TurnManager turnManager = new TurnManager();
        private static ActionFactory actionFactory = new ActionFactory();
        private static RequestHandlerFactory requestHandlerFactory = new RequestHandlerFactory();
        private static ItemServiceImpl itemService = new ItemServiceImpl();
        private static AdminCommandCallbacks adminCommandCallbacks = new AdminCommandCallbacks();
        private static ClassTreeManager classTreeManager = new ClassTreeManager();
        private static PopupServiceImpl popupService = new PopupServiceImpl();
        private static PacketResponseService packetResponseService = new PacketResponseService();
        private static PlayerServiceImpl playerService = new PlayerServiceImpl();
        private static FriendsManager friendsManager = new FriendsManager();
        private static ChallengersManager challengersManager = new ChallengersManager();
        private static MissionServiceImpl missionService = new MissionServiceImpl();
        private static MissionSliderItemFactoryImpl missionSliderItemFactory = new MissionSliderItemFactoryImpl();
        private static RankServiceImpl rankService = new RankServiceImpl();
        private static TooltipHandler tooltipHandler = new TooltipHandler();
        private static NotificationService notificationService = new NotificationService();
        private static MailWindowItemFactoryImpl mailWindowItemFactory = new MailWindowItemFactoryImpl();
        private static ItemEffectsServiceImpl itemEffectsService = new ItemEffectsServiceImpl();
        private static SettingsServiceImpl settingsService = new SettingsServiceImpl();
        private static QuestService questService = new QuestService();
        private static QuestServiceManager qsm = new QuestServiceManager();
        private static MainMenuLockManager mainMenuLockManager = new MainMenuLockManager();
        private static SlotMachineServiceImpl slotMachineService = new SlotMachineServiceImpl();
        private static NewContentServiceImpl newContentService = new NewContentServiceImpl();
        private static DiamondPurchaseServiceImpl diamondPurchaseService = new DiamondPurchaseServiceImpl();
        /// <summary>
        /// Assigned by CreatePurchaseService from the static constructor. InjectDependencies later
        /// sets its fields and calls its Init.
        /// </summary>
        private static MobilePurchaseService mobilePurchaseService;

        /// <summary>
        /// The GameContainer component fetched in CreateSingletons. It is handed to the loading
        /// task util, the character generator factory and the loading bar.
        /// </summary>
        private static GameContainer gc;

        /// <summary>
        /// Guards InitializeInjector so the create, wire and init sequence runs at most once per
        /// app domain.
        /// </summary>
        private static bool initizalized = false;

        /// <summary>
        /// The runtime runs this once, after every static field initializer above and before the
        /// first access to any static member. So popupService, charDataContainer and
        /// gameCenterConnect already exist when CreateFacebookConnect passes them to IosService. As
        /// a result, FacebookConnect, PlatformService and MobilePurchaseService are non-null even
        /// before InitializeInjector is called.
        /// </summary>
        static DuelingBladesInjector()
        {
            CreateFacebookConnect();
            CreatePurchaseService();
        }

        /// <summary>
        /// Instances hold no state, because every member of the class is static.
        /// </summary>
        public DuelingBladesInjector()
        {
        }

        /// <summary>
        /// Instance of AppearanceTemplateData
        /// </summary>
        public static IAppearanceTemplateData IAppearanceTemplateData
        {
            // Returns the concrete AppearanceTemplateData through its interface. Its template map
            // is filled only after LoadStaticData has run.
            get
            {
                return appearanceTemplateData;
            }
        }

        /// <summary>
        /// Instance of ItemTemplateData
        /// </summary>
        public static ItemTemplateData ItemTemplateData
        {
            get
            {
                // The same instance is also injected into the shop data, item factory,
                // load-character task factory, popup service and item effects service, so all of
                // them see the data once it is loaded.
                return itemTemplateData;
            }
        }

        /// <summary>
        /// Instance of BattleFieldData
        /// </summary>
        public static BattleFieldData BattleFieldData
        {
            get
            {
                return battleFieldData;
            }
        }

        /// <summary>
        /// Instance of SkillData
        /// </summary>
        public static SkillData SkillData
        {
            get
            {
                return skillData;
            }
        }

        /// <summary>
        /// Instance of PopupWindowTemplateData
        /// </summary>
        public static PopupWindowTemplateData PopupWindowTemplateData
        {
            get
            {
                return popupWindowTemplateData;
            }
        }

        /// <summary>
        /// Instance of PlayerExpData
        /// </summary>
        public static PlayerExpData PlayerExpData
        {
            get
            {
                return expData;
            }
        }

        /// <summary>
        /// Instance of PlayerClassData
        /// </summary>
        public static PlayerClassData PlayerClassData
        {
            get
            {
                return playerClassData;
            }
        }

        /// <summary>
        /// Instance of NpcData
        /// </summary>
        public static NpcData NpcData
        {
            get
            {
                return npcData;
            }
        }

        /// <summary>
        /// Instance of ClassTreeData
        /// </summary>
        public static ClassTreeData ClassTreeData
        {
            get
            {
                return classTreeData;
            }
        }

        /// <summary>
        /// Instance of MissionData
        /// </summary>
        public static MissionData MissionData
        {
            get
            {
                return missionData;
            }
        }

        /// <summary>
        /// Instance of ChallengersData
        /// </summary>
        public static ChallengersData ChallengersData
        {
            get
            {
                return challengersData;
            }
        }

        /// <summary>
        /// Instance of ShopData
        /// </summary>
        public static ShopData ShopData
        {
            get
            {
                // Backed by shopDataImpl. Its itemTemplateData and itemFactory references are set
                // in InjectDependencies, and its item lists are filled by LoadStaticData.
                return shopDataImpl;
            }
        }


        /// <summary>
        /// Instance of NotificationData
        /// </summary>
        public static NotificationData NotificationData
        {
            get
            {
                return notificationData;
            }
        }

        /// <summary>
        /// Instance of AnimationTemplateData
        /// </summary>
        public static AnimationTemplateData AnimationTemplateData
        {
            get
            {
                return animationTemplateDataImpl;
            }
        }

        /// <summary>
        /// Instance of TestedAndroidDevicesData
        /// </summary>
        public static TestedAndroidDevicesData TestedAndroidDevicesData
        {
            get
            {
                return testedAndroidDevicesData;
            }
        }

        /// <summary>
        /// Instance of ILoadingTaskUtil
        /// </summary>
        public static ILoadingTaskUtil ILoadingTaskUtil
        {
            get
            {
                // Its gameContainer field is set during wiring, and its Init runs in
                // InitializeSingletons after the static data has loaded.
                return loadingTaskUtil;
            }
        }

        /// <summary>
        /// Instance of PopupWindow
        /// </summary>
        public static PopupWindow PopupWindow
        {
            get
            {
                // Null until CreateSingletons has copied the PopupWindow component from the game
                // container. The popup service and tooltip handler receive this value during
                // wiring.
                return popupWindow;
            }
        }

        /// <summary>
        /// Instance of DuelingBladesCharacterGeneratorFactory
        /// </summary>
        public static DuelingBladesCharacterGeneratorFactory DuelingBladesCharacterGeneratorFactory
        {
            get
            {
                return dbCharGeneratorFactory;
            }
        }

        /// <summary>
        /// Instance of CharactersDataContainer
        /// </summary>
        public static CharactersDataContainer CharactersDataContainer
        {
            get
            {
                // Shared by most services: InjectDependencies assigns this one instance to more
                // than twenty objects, and it in turn receives the player factory, analytics,
                // popup, settings, animation loader and Game Center references.
                return charDataContainer;
            }
        }

        /// <summary>
        /// Instance of DragManager
        /// </summary>
        public static DragManager DragManager
        {
            get
            {
                return dragManager;
            }
        }

        /// <summary>
        /// Instance of LoadingBar
        /// </summary>
        public static LoadingBar LoadingBar
        {
            get
            {
                return loadingBar;
            }
        }

        /// <summary>
        /// Instance of ClickHandler
        /// </summary>
        public static ClickHandler ClickHandler
        {
            get
            {
                return clickHandler;
            }
        }

        /// <summary>
        /// Instance of AnalyticsService
        /// </summary>
        public static CalvoTra.UnityCommons.Analytics.AnalyticsService AnalyticsService
        {
            get
            {
                return analyticsService;
            }
        }

        /// <summary>
        /// Instance of MusicPlayerContainer
        /// </summary>
        public static MusicPlayerContainer MusicPlayerContainer
        {
            get
            {
                return musicPlayerContainer;
            }
        }

        /// <summary>
        /// Instance of GlobalTimer
        /// </summary>
        public static GlobalTimer GlobalTimer
        {
            get
            {
                // Null until CreateSingletons reads the GlobalTimer component. This is why
                // CreateSingletons must run before InjectDependencies: services wired earlier
                // would keep the null reference.
                return globalTimer;
            }
        }

        /// <summary>
        /// Instance of ImageDownloader
        /// </summary>
        public static ImageDownloader ImageDownloader
        {
            get
            {
                // Null until CreateSingletons reads the ImageDownloader component from the game
                // container.
                return imageDownloader;
            }
        }

        /// <summary>
        /// Instance of PlayerFactory
        /// </summary>
        public static PlayerFactory PlayerFactory
        {
            get
            {
                return playerFactory;
            }
        }

        /// <summary>
        /// Instance of ILoadLevelUtil
        /// </summary>
        public static ILoadLevelUtil ILoadLevelUtil
        {
            get
            {
                return loadLevelUtil;
            }
        }

        /// <summary>
        /// Instance of SliderItemFactoryLogic
        /// </summary>
        public static SliderItemFactoryLogic SliderItemFactoryLogic
        {
            get
            {
                return sliderItemFactoryLogic;
            }
        }

        /// <summary>
        /// Instance of ActionShortcutsConfig
        /// </summary>
        public static ActionShortcutsConfig ActionShortcutsConfig
        {
            get
            {
                return actionShortcutsConfig;
            }
        }

        /// <summary>
        /// Instance of GameConfig
        /// </summary>
        public static GameConfig GameConfig
        {
            get
            {
                return gameConfig;
            }
        }

        /// <summary>
        /// Instance of LoadCharacterElementTaskFactory
        /// </summary>
        public static LoadCharacterElementTaskFactory LoadCharacterElementTaskFactory
        {
            get
            {
                return loadCharElementTaskFactory;
            }
        }

        /// <summary>
        /// Instance of AnimationLoader
        /// </summary>
        public static AnimationLoader AnimationLoader
        {
            get
            {
                return animationLoader;
            }
        }

        /// <summary>
        /// Instance of GUIStateService
        /// </summary>
        public static GUIStateService GUIStateService
        {
            get
            {
                return guiStateService;
            }
        }

        /// <summary>
        /// Instance of IAttackFanFactory
        /// </summary>
        public static IAttackFanFactory IAttackFanFactory
        {
            get
            {
                return attackFanFactory;
            }
        }

        /// <summary>
        /// Instance of ICharacterCreationCallbacks
        /// </summary>
        public static ICharacterCreationCallbacks ICharacterCreationCallbacks
        {
            get
            {
                return characterCreationCallbacks;
            }
        }

        /// <summary>
        /// Instance of BattleLobbyCallbacks
        /// </summary>
        public static BattleLobbyCallbacks BattleLobbyCallbacks
        {
            get
            {
                return lobbyCallbacks;
            }
        }

        /// <summary>
        /// Instance of BattleRoomCallbacks
        /// </summary>
        public static BattleRoomCallbacks BattleRoomCallbacks
        {
            get
            {
                return battleRoomCallbacks;
            }
        }

        /// <summary>
        /// Instance of FriendCallbacks
        /// </summary>
        public static FriendCallbacks FriendCallbacks
        {
            get
            {
                return friendsCallbacks;
            }
        }

        /// <summary>
        /// Instance of MissionCallbacks
        /// </summary>
        public static MissionCallbacks MissionCallbacks
        {
            get
            {
                return missionCallbacks;
            }
        }

        /// <summary>
        /// Instance of RankServiceCallbacks
        /// </summary>
        public static RankServiceCallbacks RankServiceCallbacks
        {
            get
            {
                return rankServiceCallbacks;
            }
        }

        /// <summary>
        /// Instance of ClassTreeCallbacks
        /// </summary>
        public static ClassTreeCallbacks ClassTreeCallbacks
        {
            get
            {
                return classTreeCallbacks;
            }
        }

        /// <summary>
        /// Instance of ServerConnectionCallbacks
        /// </summary>
        public static ServerConnectionCallbacks ServerConnectionCallbacks
        {
            get
            {
                return serverConnectionCallbacks;
            }
        }

        /// <summary>
        /// Instance of BattleLobbyRoom
        /// </summary>
        public static BattleLobbyRoom BattleLobbyRoom
        {
            get
            {
                return lobbyRoom;
            }
        }

        /// <summary>
        /// Instance of BattleField
        /// </summary>
        public static BattleField BattleField
        {
            get
            {
                return battleField;
            }
        }

        /// <summary>
        /// Instance of PlatformService
        /// </summary>
        public static PlatformService PlatformService
        {
            get
            {
                // Set by the static constructor, so it is usable before InitializeInjector, unlike
                // the component-backed properties.
                return platformService;
            }
        }

        /// <summary>
        /// Instance of TurnManager
        /// </summary>
        public static TurnManager TurnManager
        {
            get
            {
                return turnManager;
            }
        }

        /// <summary>
        /// Instance of ActionFactory
        /// </summary>
        public static ActionFactory ActionFactory
        {
            get
            {
                return actionFactory;
            }
        }

        /// <summary>
        /// Instance of IRequestHandlerFactory
        /// </summary>
        public static IRequestHandlerFactory IRequestHandlerFactory
        {
            get
            {
                return requestHandlerFactory;
            }
        }

        /// <summary>
        /// Instance of ItemService
        /// </summary>
        public static ItemService ItemService
        {
            get
            {
                return itemService;
            }
        }

        /// <summary>
        /// Instance of AdminCommandCallbacks
        /// </summary>
        public static AdminCommandCallbacks AdminCommandCallbacks
        {
            get
            {
                return adminCommandCallbacks;
            }
        }

        /// <summary>
        /// Instance of ClassTreeManager
        /// </summary>
        public static ClassTreeManager ClassTreeManager
        {
            get
            {
                return classTreeManager;
            }
        }

        /// <summary>
        /// Instance of PopupService
        /// </summary>
        public static PopupService PopupService
        {
            get
            {
                return popupService;
            }
        }

        /// <summary>
        /// Instance of PacketResponseService
        /// </summary>
        public static PacketResponseService PacketResponseService
        {
            get
            {
                return packetResponseService;
            }
        }

        /// <summary>
        /// Instance of PlayerService
        /// </summary>
        public static PlayerService PlayerService
        {
            get
            {
                return playerService;
            }
        }

        /// <summary>
        /// Instance of FriendsManager
        /// </summary>
        public static FriendsManager FriendsManager
        {
            get
            {
                return friendsManager;
            }
        }

        /// <summary>
        /// Instance of ChallengersManager
        /// </summary>
        public static ChallengersManager ChallengersManager
        {
            get
            {
                return challengersManager;
            }
        }

        /// <summary>
        /// Instance of MissionService
        /// </summary>
        public static MissionService MissionService
        {
            get
            {
                return missionService;
            }
        }

        /// <summary>
        /// Instance of MissionSliderItemFactory
        /// </summary>
        public static MissionSliderItemFactory MissionSliderItemFactory
        {
            get
            {
                return missionSliderItemFactory;
            }
        }

        /// <summary>
        /// Instance of ItemFactory
        /// </summary>
        public static CalvoTra.DuelingBlades.Player.Items.ItemFactory ItemFactory
        {
            get
            {
                return itemFactoryImpl;
            }
        }

        /// <summary>
        /// Instance of RankService
        /// </summary>
        public static RankService RankService
        {
            get
            {
                return rankService;
            }
        }

        /// <summary>
        /// Instance of TooltipHandler
        /// </summary>
        public static TooltipHandler TooltipHandler
        {
            get
            {
                return tooltipHandler;
            }
        }

        /// <summary>
        /// Instance of NotificationService
        /// </summary>
        public static NotificationService NotificationService
        {
            get
            {
                return notificationService;
            }
        }

        /// <summary>
        /// Instance of MailWindowItemFactory
        /// </summary>
        public static CalvoTra.DuelingBlades.Mail.MailWindowItemFactory MailWindowItemFactory
        {
            get
            {
                return mailWindowItemFactory;
            }
        }

        /// <summary>
        /// Instance of ItemEffectsService
        /// </summary>
        public static ItemEffectsService ItemEffectsService
        {
            get
            {
                return itemEffectsService;
            }
        }

        /// <summary>
        /// Instance of SettingsService
        /// </summary>
        public static SettingsService SettingsService
        {
            get
            {
                return settingsService;
            }
        }

        /// <summary>
        /// Instance of QuestService
        /// </summary>
        public static QuestService QuestService
        {
            get
            {
                return questService;
            }
        }

        /// <summary>
        /// Instance of QuestServiceManager
        /// </summary>
        public static QuestServiceManager QuestServiceManager
        {
            get
            {
                return qsm;
            }
        }

        /// <summary>
        /// Instance of MainMenuLockManager
        /// </summary>
        public static MainMenuLockManager MainMenuLockManager
        {
            get
            {
                return mainMenuLockManager;
            }
        }

        /// <summary>
        /// Instance of SlotMachineService
        /// </summary>
        public static SlotMachineService SlotMachineService
        {
            get
            {
                return slotMachineService;
            }
        }

        /// <summary>
        /// Instance of FacebookConnect
        /// </summary>
        public static FacebookConnect FacebookConnect
        {
            get
            {
                // Holds the FacebookConnectPluginAndroid created in the static constructor. Its
                // Init with the app settings happens only at the end of InitializeSingletons.
                return facebookConnect;
            }
        }

        /// <summary>
        /// Instance of GameCenterConnect
        /// </summary>
        public static GameCenterConnect GameCenterConnect
        {
            get
            {
                return gameCenterConnect;
            }
        }

        /// <summary>
        /// Instance of NewContentService
        /// </summary>
        public static NewContentService NewContentService
        {
            get
            {
                return newContentService;
            }
        }

        /// <summary>
        /// Instance of DiamondPurchaseService
        /// </summary>
        public static DiamondPurchaseService DiamondPurchaseService
        {
            get
            {
                return diamondPurchaseService;
            }
        }

        /// <summary>
        /// Instance of MobilePurchaseService
        /// </summary>
        public static MobilePurchaseService MobilePurchaseService
        {
            get
            {
                // Holds the GooglePurchaseService from CreatePurchaseService. InjectDependencies
                // gives it four dependencies and calls its Init.
                return mobilePurchaseService;
            }
        }

        /// <summary>
        /// Instance of IServerRequestFactory
        /// </summary>
        public static CalvoTra.DuelingBlades.Network.IServerRequestFactory IServerRequestFactory
        {
            get
            {
                return serverRequestFactory;
            }
        }

        /// <summary>
        /// Instance of IServerPacketFactory
        /// </summary>
        public static IServerPacketFactory IServerPacketFactory
        {
            get
            {
                return serverPacketFactory;
            }
        }

        /// <summary>
        /// Instance of ServerRequestService
        /// </summary>
        public static ServerRequestService ServerRequestService
        {
            get
            {
                return serverRequestService;
            }
        }

        /// <summary>
        /// Instance of IServerPacketHandler
        /// </summary>
        public static IServerPacketHandler IServerPacketHandler
        {
            get
            {
                return serverPacketHandler;
            }
        }

        /// <summary>
        /// Instance of IClientPacketService
        /// </summary>
        public static IClientPacketService IClientPacketService
        {
            get
            {
                return clientPacketService;
            }
        }

        /// <summary>
        /// Instance of IClientPacketFactory
        /// </summary>
        public static IClientPacketFactory IClientPacketFactory
        {
            get
            {
                return clientPacketFactory;
            }
        }

        /// <summary>
        /// Instance of IConnection
        /// </summary>
        public static IConnection IConnection
        {
            get
            {
                // Exposes the DuelingBladesConnection only through IConnection. Its client packet
                // service and packet handler are set in InjectDependencies.
                return connection;
            }
        }

        /// <summary>
        /// Instance of IServerConnectionService
        /// </summary>
        public static IServerConnectionService IServerConnectionService
        {
            get
            {
                // This is the instance that most services receive as their server connection. It
                // reaches the network through the connection, packet response service and platform
                // service assigned at the end of wiring.
                return serverConnectionService;
            }
        }


        /// <summary>
        /// Initializes the injector.
        /// </summary>
        public static void InitializeInjector()
        {
            if (initizalized)
            {
                return;
            }
            // The flag is set before any work starts. If CreateSingletons throws, for example
            // because no game container object is found, every later call returns early without
            // retrying.
            initizalized = true;
            // The order of these three calls is required. Components must be fetched before wiring
            // copies them into services, and every reference must be in place before any Init or
            // data load runs.
            CreateSingletons();
            InjectDependencies();
            InitializeSingletons();
        }

        private static void CreateSingletons()
        {
            // GameObject.Find returns null when no active object has this name, and the
            // GetComponent call below would then throw a NullReferenceException. The scene must
            // contain the game container before InitializeInjector runs.
            GameObject gameContainerGO = GameObject.Find(GameContainer.GAME_CONTAINER_OBJECT_NAME);

            gc = gameContainerGO.GetComponent<GameContainer>();
            // GetComponent returns null for any component missing from the container object. That
            // null is what gets stored here and injected later.
            musicPlayerContainer.mps = gameContainerGO.GetComponent<MusicPlayerSettings>();
            analyticsService.dbas = gameContainerGO.GetComponent<DBAnalyticsSettings>();
            popupWindow = gameContainerGO.GetComponent<PopupWindow>();

            globalTimer = gameContainerGO.GetComponent<GlobalTimer>();

            imageDownloader = gameContainerGO.GetComponent<ImageDownloader>();
        }

        /// <summary>
        /// Runs from the static constructor. The platform service is built here, not in
        /// InjectDependencies, because it takes its four dependencies through its constructor and
        /// needs the Facebook connection created just above.
        /// </summary>
        private static void CreateFacebookConnect()
        {
            FacebookConnectPluginAndroid facebookConnectPluginAndroid = new FacebookConnectPluginAndroid();
            facebookConnect = facebookConnectPluginAndroid;

            platformService = new IosService(facebookConnect, charDataContainer, gameCenterConnect, popupService);
        }

        /// <summary>
        /// Runs from the static constructor, so MobilePurchaseService is non-null from first
        /// access. Its own dependencies are assigned later, near the end of InjectDependencies.
        /// </summary>
        private static void CreatePurchaseService()
        {
            /*
             * Create platform specific purchase services
             */
            mobilePurchaseService = new GooglePurchaseService();
        }
        /// <summary>
        /// Injects the dependencies.
        /// </summary>
        private static void InjectDependencies()
        {
            // Each assignment copies a reference, so the receiver shares the exact instance the
            // property returns. All objects already exist at this point, so the assignments among
            // them can run in any order. A container filled later by LoadStaticData appears filled
            // to every holder.
            challengersData.npcData = NpcData;

            // The shop reads item templates and builds items through these references. Both exist
            // before LoadStaticData loads the shop's XML.
            shopDataImpl.itemTemplateData = ItemTemplateData;
            shopDataImpl.itemFactory = ItemFactory;

            itemFactoryImpl.appearanceTemplateData = IAppearanceTemplateData;
            itemFactoryImpl.itemTemplateData = ItemTemplateData;
            itemFactoryImpl.itemEffectsService = ItemEffectsService;

            // The player factory gets the item factory plus the experience, class, class tree and
            // skill data it combines, and the shared character data container.
            playerFactory.itemFactory = ItemFactory;
            playerFactory.expData = PlayerExpData;
            playerFactory.playerClassData = PlayerClassData;
            playerFactory.classTreeData = ClassTreeData;
            playerFactory.skillData = SkillData;
            playerFactory.charDataContainer = CharactersDataContainer;

            // The level loader receives the loading task util, the load-character task factory and
            // the loading bar before its Init runs in InitializeSingletons.
            loadLevelUtil.loadingTaskUtil = ILoadingTaskUtil;
            loadLevelUtil.characterElementTaskFactory = loadCharElementTaskFactory;
            loadLevelUtil.loadingBar = LoadingBar;

            sliderItemFactoryLogic.skillData = SkillData;
            sliderItemFactoryLogic.shopData = ShopData;
            sliderItemFactoryLogic.popupService = PopupService;
            sliderItemFactoryLogic.charDataContainer = CharactersDataContainer;
            sliderItemFactoryLogic.serverConnectionService = IServerConnectionService;
            sliderItemFactoryLogic.platformService = PlatformService;
            sliderItemFactoryLogic.analyticsService = AnalyticsService;
            sliderItemFactoryLogic.itemEffectsService = ItemEffectsService;
            sliderItemFactoryLogic.playerService = PlayerService;
            // Built here with constructor arguments rather than field assignments. It works
            // because all five arguments already exist at this point.
            sliderItemFactoryLogic.buyItemActionHandler = new BuyItemActionHandler(IServerConnectionService, PopupService, PlatformService, AnalyticsService, CharactersDataContainer);

            loadCharElementTaskFactory.characterGeneratorFactory = DuelingBladesCharacterGeneratorFactory;
            loadCharElementTaskFactory.itemTemplateData = ItemTemplateData;
            loadCharElementTaskFactory.appearanceTemplateData = IAppearanceTemplateData;

            animationLoader.animationTemplateData = AnimationTemplateData;
            animationLoader.popupService = PopupService;
            animationLoader.charactersDataContainer = CharactersDataContainer;

            guiStateService.serverConnection = IServerConnectionService;

            battleField.charactersDataContainer = CharactersDataContainer;

            // GlobalTimer is read here, so the turn manager gets the component fetched in
            // CreateSingletons. Run before CreateSingletons, this would store null.
            turnManager.battleField = BattleField;
            turnManager.battleFieldCallbacks = BattleRoomCallbacks;
            turnManager.globalTimer = GlobalTimer;
            turnManager.analyticsService = AnalyticsService;

            actionFactory.battleField = BattleField;
            actionFactory.skillData = SkillData;
            actionFactory.timer = GlobalTimer;
            actionFactory.analyticsService = AnalyticsService;

            // The request handler factory shares the same battle field, room callbacks and skill
            // data as the turn manager and action factory above, so all three act on one battle
            // state.
            requestHandlerFactory.battleField = BattleField;
            requestHandlerFactory.battleRoomCallbacks = BattleRoomCallbacks;
            requestHandlerFactory.serverConnectionService = IServerConnectionService;
            requestHandlerFactory.analyticsService = AnalyticsService;
            requestHandlerFactory.skillData = SkillData;

            itemService.charactersDataContainer = CharactersDataContainer;
            itemService.itemFactory = ItemFactory;
            itemService.globalTimer = GlobalTimer;

            classTreeManager.classTreeData = ClassTreeData;
            classTreeManager.serverConnectionService = IServerConnectionService;
            classTreeManager.charactersDataContainer = CharactersDataContainer;
            // Uses the field rather than the property. Both give the same IosService.
            classTreeManager.platformService = platformService;

            // The popup service receives eleven references, among them the PopupWindow component
            // and the mobile purchase service. Its Init runs in InitializeSingletons after the
            // static data has loaded.
            popupService.charactersDataContainer = CharactersDataContainer;
            popupService.popupWindowGUI = PopupWindow;
            popupService.duelingBladesCharacterGeneratorFactory = DuelingBladesCharacterGeneratorFactory;
            popupService.playerFactory = PlayerFactory;
            popupService.npcData = NpcData;
            popupService.skillData = SkillData;
            popupService.imageDownloader = ImageDownloader;
            popupService.platformService = PlatformService;
            popupService.itemTemplateData = ItemTemplateData;
            popupService.analyticsService = AnalyticsService;
            popupService.purchaseService = MobilePurchaseService;

            playerService.characterDataContainer = CharactersDataContainer;
            playerService.playerClassData = PlayerClassData;

            friendsManager.friendCallbacks = FriendCallbacks;
            friendsManager.notificationService = NotificationService;

            challengersManager.challengersData = ChallengersData;
            challengersManager.missionService = MissionService;
            challengersManager.charactersDataContainer = CharactersDataContainer;
            challengersManager.popupService = PopupService;

            missionService.charactersDataContainer = CharactersDataContainer;
            missionService.missionData = MissionData;
            missionService.serverConnectionService = IServerConnectionService;
            missionService.missionCallbacks = MissionCallbacks;
            missionService.popupService = PopupService;

            missionSliderItemFactory.missionService = MissionService;
            missionSliderItemFactory.charactersDataContainer = CharactersDataContainer;
            missionSliderItemFactory.missionCallbacks = MissionCallbacks;

            // The rank service reaches friends data through the shared FriendsManager, which was
            // wired just above with its callbacks and notification service.
            rankService.rankServiceCallbacks = RankServiceCallbacks;
            rankService.serverConnectionService = IServerConnectionService;
            rankService.friendsManager = FriendsManager;
            rankService.charactersDataContainer = CharactersDataContainer;

            tooltipHandler.popupWindowGui = PopupWindow;

            notificationService.notificationData = NotificationData;

            mailWindowItemFactory.charactersDataContainer = CharactersDataContainer;
            mailWindowItemFactory.serverConnectionService = IServerConnectionService;
            mailWindowItemFactory.popupService = PopupService;
            mailWindowItemFactory.friendsManager = FriendsManager;
            mailWindowItemFactory.imageDownloader = ImageDownloader;

            itemEffectsService.globalTimer = GlobalTimer;
            itemEffectsService.itemTemplateData = ItemTemplateData;

            settingsService.serverConnectionService = IServerConnectionService;

            questService.challengersData = ChallengersData;
            questService.charactersDataContainer = CharactersDataContainer;
            questService.missionData = MissionData;
            // The quest service manager holds the quest service wired just above. Because only
            // references are stored, swapping these blocks would produce the same object graph.
            qsm.qs = QuestService;
            qsm.connection = IServerConnectionService;
            qsm.popupService = PopupService;
            qsm.challengersManager = ChallengersManager;
            // Uses the field directly. It holds the same instance as the CharactersDataContainer
            // property.
            qsm.charactersDataContainer = charDataContainer;


            mainMenuLockManager.charactersDataContainer = CharactersDataContainer;
            mainMenuLockManager.settingsService = SettingsService;

            slotMachineService.serverService = IServerConnectionService;
            slotMachineService.CharactersDataContainer = CharactersDataContainer;
            slotMachineService.PopupService = PopupService;
            // Passes the field itself, which is the same object the AnalyticsService property
            // returns.
            slotMachineService.AnalyticsService = analyticsService;

            newContentService.charDataContainer = CharactersDataContainer;
            newContentService.skillData = SkillData;
            newContentService.guiStateService = GUIStateService;
            newContentService.mainMenuLockManager = MainMenuLockManager;

            diamondPurchaseService.serverConnectionService = IServerConnectionService;

            // The analytics service gets the character data container here. Its settings component
            // was already attached in CreateSingletons, and its Initialize runs later in
            // InitializeSingletons.
            analyticsService.CharactersDataContainer = charDataContainer;

            //Set the platform specific purchase services dependencies
            GooglePurchaseService gps = mobilePurchaseService as GooglePurchaseService;;
            // Assigned through the concrete GooglePurchaseService reference obtained by the
            // as-cast on the line above, the object CreatePurchaseService created.
            gps.PopupService = popupService;
            gps.ServerConnectionService = IServerConnectionService;
            gps.analyticsService = analyticsService;
            gps.charactersDataContainer = charDataContainer;
            // Init runs as soon as its four fields are set. That is before the network chain below
            // is wired, before LoadStaticData, and before any other service's Init.
            gps.Init();

            // These lines close a loop: the request service points to the connection, the
            // connection to the packet handler, and the handler back to the request service. Field
            // injection is what lets such a cycle exist, because none of these objects could
            // receive the others through its constructor.
            serverRequestService.serverRequestFactory = IServerRequestFactory;
            serverRequestService.connection = IConnection;

            // A new ProtocolImpl, separate from the two instances passed to the packet factories
            // at construction.
            serverPacketHandler.protocol = new ProtocolImpl();
            serverPacketHandler.serverPacketFactory = IServerPacketFactory;
            serverPacketHandler.serverRequestService = ServerRequestService;

            clientPacketService.clientPacketFactory = IClientPacketFactory;

            // The connection is the hub of the chain. It hands work to the client packet service,
            // which uses the client packet factory, and to the server packet handler.
            connection.clientPacketService = IClientPacketService;
            connection.serverPacketHandler = IServerPacketHandler;

            // This completes the server connection service that the earlier services already hold
            // by reference. They will see these fields set because they share the same object.
            serverConnectionService.connection = IConnection;
            serverConnectionService.packetResponseService = PacketResponseService;
            serverConnectionService.platformService = PlatformService;

            // gc was fetched in CreateSingletons. The loading task util, the character generator
            // factory and the loading bar all get the same component.
            loadingTaskUtil.gameContainer = gc;

            dbCharGeneratorFactory.gameContainer = gc;

            // The character data container is wired last among the data holders. Its references
            // point to objects created earlier, so the position of this block does not matter.
            charDataContainer.playerFactory = PlayerFactory;
            charDataContainer.analyticsService = AnalyticsService;
            charDataContainer.popupService = PopupService;
            charDataContainer.settingsService = SettingsService;
            charDataContainer.animationLoader = AnimationLoader;
            charDataContainer.gameCenterConnect = GameCenterConnect;

            loadingBar.gameContainer = gc;
        }

        /// <summary>
        /// Initializes the singletons.
        /// </summary>
        private static void InitializeSingletons()
        {
            // The XML data is loaded before any Init call below, so every Init runs against data
            // containers that have already been loaded.
            LoadStaticData();

            // Service Inits run in this order: level loading, popups, missions, mission slider
            // items, rank, tooltips, settings, then mail items.
            loadLevelUtil.Init();
            popupService.Init();
            missionService.Init();
            missionSliderItemFactory.Init();
            rankService.Init();
            tooltipHandler.Init();
            settingsService.Init();
            mailWindowItemFactory.Init();

            // The three network factories use a lowercase init. They are initialized before
            // serverConnectionService.Init and serverRequestService.Init run.
            serverRequestFactory.init();
            serverPacketFactory.init();
            clientPacketFactory.init();
            serverConnectionService.Init();

            // These Inits follow the network setup. The loading util and loading bar already hold
            // the game container from wiring, and the music player and analytics service already
            // hold their settings components from CreateSingletons.
            loadingTaskUtil.Init();
            loadingBar.Initialize();
            musicPlayerContainer.Initialize();
            analyticsService.Initialize();

            newContentService.Initialize();

            // The request service is initialized last among the network objects. By then its
            // factory has been initialized and its connection has been fully wired.
            serverRequestService.Init();

            // The type check holds for the object that CreateFacebookConnect assigns. The cast
            // exposes the plugin's Init, which takes an app id, a namespace string and the array
            // of action names below.
            if(facebookConnect is FacebookConnectPluginAndroid)
            {
               ((FacebookConnectPluginAndroid)facebookConnect).Init("YOUR_FACEBOOK_APP_ID", "duelingblades",
                new string[]{
    						"defeat:boss",
    						"purchase:item",
    						"unlock:player_class",
    						"win:pvp_battle",
				});
			}
		}

		/// <summary>
		/// Loads every data container created with an XMLParser except gameConfig, then logs the
		/// elapsed time and entry counts. Item templates load before shop data, and NPC data before
		/// challengers, which are the containers wired to them. Any lookup the later loaders make
		/// into the earlier ones would therefore find loaded data.
		/// </summary>
		private static void LoadStaticData()
		{
			// realtimeSinceStartup counts seconds since startup and is unaffected by time scale.
			// For example, 2.40 here and 2.95 after loading gives 0.55 in the log.
			float time0 = Time.realtimeSinceStartup;
			appearanceTemplateData.LoadXMLData ();
			itemTemplateData.LoadXMLData();
			battleFieldData.LoadXMLData();
			skillData.LoadXMLData();
			popupWindowTemplateData.LoadXMLData();
			expData.LoadXMLData();
			playerClassData.LoadXMLData();

			npcData.LoadXMLData();
			classTreeData.LoadXMLData();
			missionData.LoadXMLData();
			challengersData.LoadXMLData();
			shopDataImpl.LoadXMLData();
			notificationData.LoadXMLData();
			animationTemplateDataImpl.LoadXMLData();
			testedAndroidDevicesData.LoadXMLData();

			float time1 = Time.realtimeSinceStartup;
			// The message starts with the duration, and each following line starts with a newline
			// and a tab. So one Debug.Log call prints a header plus one indented line per data
			// set.
			string log = "Loaded static data in :" + (time1 - time0) + "s.";
			log += "\n\tAppearance data: " + appearanceTemplateData.AppearanceTemplateMap.Count;
			log += "\n\tItemTemplate data: " + itemTemplateData.ItemTemplates.Count;
			log += "\n\tBattleField data: " + battleFieldData.BattleFieldTemplates.Count;
			log += "\n\tSkill data: " + skillData.SkillTemplates.Count;
			log += "\n\tPopup data: " + popupWindowTemplateData.PopupWindowTemplates.Count;
			// Some containers report their size through a Count() method and others through a
			// collection's Count property, so both forms appear here.
			log += "\n\tPlayerClass data: " + playerClassData.Count();
			log += "\n\tNpc data: "+ npcData.Count();
			log += "\n\tMission data: "+ missionData.Count();
			log += "\n\tChallenger data: " + challengersData.Challengers.Count;
			// Shop data reports two counts on one line, the item shop list and the blacksmith
			// list, separated by a space.
			log += "\n\tShop data: itemshop=" + shopDataImpl.ItemShopItems.Count
				+ " blacksmith=" + shopDataImpl.BlacksmithItems.Count;
			log += "\n\tAnimation data: " + animationTemplateDataImpl.Count();
			log += "\n\tAndroidTestedDevices data: " + testedAndroidDevicesData.TestedAndroidDeviceSettings.Count;

			// The whole summary is written in one Debug.Log call, so it appears as a single entry
			// in the Unity console.
			Debug.Log (log);
		}
	}
}
