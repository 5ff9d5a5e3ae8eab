using System;
using System.Collections.Generic;
using System.Linq;
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades.Challengers;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Friends;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Popup_Window.Options.Buttons;
using UnityEngine;
using CalvoTra.Duelingblades.Friends;
using CalvoTra.DuelingBlades.Shutdown;
using CalvoTra.DuelingBlades.MainMenu;
using CalvoTra.DuelingBlades.GUIUtility;
using CalvoTra.DuelingBlades.GUIUtility.Tooltip;
using CalvoTra.UnityCommons.Analytics;
using CalvoTra.UnityCommons.Util;
using CalvoTra.DuelingBlades.Facebook;

public class MainMenuNGUI : MonoBehaviour {

    [Serializable]
    public class BottomMenuBar {
        public GameObject btnStats;
        public GameObject btnRanking;
        public GameObject btnClassTree;
        public GameObject btnAllies;
        public GameObject btnEnemies;
        public GameObject btnSkills;
        public GameObject btnBlacksmith;
        public GameObject btnItemShop;
        public GameObject btn6wavesXSell;
        public GameObject btnDiamondOffers;
    }

    [Serializable]
    public class FloatingButtons {
        public GameObject btnMissions;
        public GameObject btnPVPBattle;
        public GameObject btnQuest;
    }

    [Serializable]
    public class NewButtonPositions {
        public GameObject NewMissionsButtonPosition;
        public GameObject NewCaracterStatsButtonPosition;
        public GameObject NewAlliesButtonPosition;
        public GameObject NewTrainingButtonPosition;
        public GameObject NewItemShopButtonPosition;
        public GameObject NewPvpButtonPosition;
    }

    [Serializable]
    public class QuickBattlePopup {
        public GameObject goRoot;
        public UIButton btnQuickBattle;
        public UIButton btn2vs2;
        public UIButton btnSearch;
        public UIButton btnExit;
    }

    [Serializable]
    public class TrainingWindow {

        [Serializable]
        public class EnemyCard {

            public UISprite CardImage;
            public UIButton SparButton;

            [HideInInspector]
            public byte ChallengerId;

            [HideInInspector]
            public string CachedSpriteImageName;

            public void Init() {
                if (SparButton != null) {
                    if (
                        !byte.TryParse(
                            SparButton.gameObject.name.Split(new[] { "_" }, StringSplitOptions.None)[2],
                            out ChallengerId
                        )
                    ) {
                        UnityEngine.Debug.LogError(
                            "Challenger id could not be parsed because of NPE or Invalid Name Format ie: Btn_Fight_#"
                        );
                    }
                }

                // This records the card's own image before any lock swap, so UpdateUnlockedCards
                // can restore it later. Init must therefore run before the first call to
                // UpdateUnlockedCards.
                CachedSpriteImageName = CardImage.spriteName;
            }
        }

        public string LockedSpriteImageName;

        public EnemyCard[] EnemyCards;
        public UIButton ExitWindowButton;

        public GameObject TrainingWindowGUI;
    }

    [Serializable]
    public class AlliesWindow {
        public GameObject AlliesWindowGUI;
        public GameObject AllyItemTemplate;
        public UIButton InviteFriendsButton;
        public UIButton CloseButton;
        public UIGrid AllieItemsGrid;
        public UIDraggableCamera DragableCamera;
    }
    private class AllyItemContainer {
        public GameObject allyItemObject;
        public FbAlly fbAlly;
        public FriendCallbacks.FbFriendStatusChanged statusListener;
    }

    public BottomMenuBar bottomMenuBar;
    public FloatingButtons floatingButtons;
    public QuickBattlePopup quickBattlePopup;
    public TrainingWindow trainingWindow;
    public RankingWindowNGuiController rankingWindow;
    public AlliesWindow alliesWindow;
    public QuestWindowNGuiController questWindowController;
    public MissionsWindowNGuiController missionsWindowController;
    public NewButtonPositions newButtonPositions;

    public Color DisabledButtonTintColor;
    public Color EnabledButtonTintColor;

    public GameObject NewIconPrefab;
    private GameObject NewMissionIcon;

    private GamePlayer player;

    private int maxAp;
    private int msUntilRefillAp;
    private bool isWaitingOnServerResponse;
    
    public static readonly string NEED_EQUIPPED_SKILLS_ERROR =
        "You must have at least one skill equipped to battle. Remember, you must setup every new obtained class!";

    private Vector3 cachedSelectedImageScale;

    public MainMenuGUIConnector guiManager;

    private bool isXSellOverlayDisplayed = false;
    private bool isOfferwallDisplayed = false;

#region -- Injections --

    private CharactersDataContainer 
        charactersDataContainer = DuelingBladesInjector.CharactersDataContainer;
    private TooltipHandler
        tooltipHandler = DuelingBladesInjector.TooltipHandler;
    private PopupService 
        popupService = DuelingBladesInjector.PopupService;
    private ItemEffectsService 
        itemEffectsService = DuelingBladesInjector.ItemEffectsService;
    private IServerConnectionService 
        serverConnectionService = DuelingBladesInjector.IServerConnectionService;
    private PlayerService 
        playerService = DuelingBladesInjector.PlayerService;
    private ChallengersManager 
        challengersManager = DuelingBladesInjector.ChallengersManager;
    private MainMenuLockManager 
        mainMenuLockManager = DuelingBladesInjector.MainMenuLockManager;
    private GUIStateService 
        guiStateService = DuelingBladesInjector.GUIStateService;
    private PlatformService 
        platformService = DuelingBladesInjector.PlatformService;
    private FriendsManager 
        friendsManager = DuelingBladesInjector.FriendsManager;
    private ImageDownloader 
        imageDownloader = DuelingBladesInjector.ImageDownloader;
    private FriendCallbacks 
        friendCallbacks = DuelingBladesInjector.FriendCallbacks;
    private AnalyticsService 
        analyticsService = DuelingBladesInjector.AnalyticsService;

#endregion -- Injections --

    private Dictionary<long, AllyItemContainer> allyItemContainers = new Dictionary<long, AllyItemContainer>();

    private class AllyStatusListener {
        private readonly AllyItemContainer allyItemContainer;
        private readonly UILabel onlineStatusLabel;

    public AllyStatusListener(AllyItemContainer allyItemContainer, UILabel onlineStatusLabel) {
            this.allyItemContainer = allyItemContainer;
            this.onlineStatusLabel = onlineStatusLabel;
        }

        public void OnOnlineStatusChanged(FbAlly ally) {
            // Allies are matched by display name, not player id.
            if (allyItemContainer.fbAlly.FriendInfo.Name == ally.FriendInfo.Name) {
                onlineStatusLabel.text = ally.Online ? "Online" : "Offline";
                onlineStatusLabel.MarkAsChanged();
            }
        }
    }

    #region -- UNITY CALLBACKS --

    void Start() {
        // The level-up hook registered here is removed in OnDestroy. Without that removal, the
        // player data would keep calling a destroyed menu.
        if (charactersDataContainer != null) {
            player = charactersDataContainer.ActivePlayer;
            player.PlayerCommonData.Exp.OnPlayerLeveledUp += OnLeveledUp;
        }

        SetButtonEventHooks();
        SetupTrainingWindow();
        SetupAlliesWindow();

        // These dismissal callbacks reset the display flags. Without them the cross-sell and offer
        // wall buttons could be used only once.
        SWavesUnity.Instance.SetXSellViewDismissedCallback(OnHideXSellOverlay);
        SWavesUnity.Instance.SetOfferWallDismissedCallback(OnHideOffersOverlay);

        guiStateService.OnGUIUpdated += OnGuiUpdated;
                
        // Tints are applied once at start. After that they are refreshed when the main menu is
        // shown again or the player levels up.
        UpdateDisabledButtons();
    }
    
    void Update() {
        CheckEscapeButtonHit();
    }

    private void CheckEscapeButtonHit() {
        // The exit confirmation is shown only when no popup is open and no tutorial is running, so
        // Escape does not stack dialogs or interrupt a tutorial.
        if (!popupService.IsDisplayingPopup() && Input.GetKeyDown(KeyCode.Escape) && !guiStateService.IsTutorialActive) {
            Debug.Log("Back/Escape button called! Quitting app from main menu");
            popupService.DisplayConfirmation("Are you sure you want to exit Dueling Blades?", new ExitGameOption());
        }
    }

    void OnDestroy() {
        // The allies' status listeners go with the labels they write to.
        foreach (AllyItemContainer allyItemContainer in allyItemContainers.Values) {
            friendCallbacks.OnFbFriendStatusChanged -= allyItemContainer.statusListener;
        }
        // Remove all my click listeners
        try {
            UIEventListener.Get(bottomMenuBar.btnStats).onClick -= OnClick_Stats;
            UIEventListener.Get(bottomMenuBar.btnRanking).onClick -= OnClick_Ranking;
            UIEventListener.Get(bottomMenuBar.btnClassTree).onClick -= OnClick_ClassTree;
            UIEventListener.Get(bottomMenuBar.btnAllies).onClick -= OnClick_Allies;
            UIEventListener.Get(bottomMenuBar.btnEnemies).onClick -= OnClick_Training;
            UIEventListener.Get(bottomMenuBar.btnSkills).onClick -= OnClick_Skills;
            UIEventListener.Get(bottomMenuBar.btnBlacksmith).onClick -= OnClick_Blacksmith;
            UIEventListener.Get(bottomMenuBar.btnItemShop).onClick -= OnClick_ItemShop;
            UIEventListener.Get(bottomMenuBar.btn6wavesXSell).onClick -= OnClick_6wavesXSell;
            UIEventListener.Get(bottomMenuBar.btnDiamondOffers).onClick -= OnClick_6wavesOffers;
            UIEventListener.Get(floatingButtons.btnMissions).onClick -= OnClick_Missions;
            UIEventListener.Get(floatingButtons.btnPVPBattle).onClick -= OnClick_PVPBattle;
            UIEventListener.Get(floatingButtons.btnQuest).onClick -= OnClick_Quests;
            UIEventListener.Get(quickBattlePopup.btnExit.gameObject).onClick -= OnClick_QuickBattle_Exit;
            UIEventListener.Get(quickBattlePopup.btnQuickBattle.gameObject).onClick -= OnClick_QuickBattle_QuickBattle;
            UIEventListener.Get(quickBattlePopup.btn2vs2.gameObject).onClick -= OnClick_QuickBattle_2vs2;
            UIEventListener.Get(quickBattlePopup.btnSearch.gameObject).onClick -= OnClick_QuickBattle_Search;

            guiStateService.OnGUIUpdated -= OnGuiUpdated;

            // player stays null when charactersDataContainer was null in Start, so there is no
            // level-up hook to remove.
            if (player != null) {
                player.PlayerCommonData.Exp.OnPlayerLeveledUp -= OnLeveledUp;
            }

        } catch (Exception e) {
            Debug.LogWarning("Failed to remove MainMenu events.. Probably closing game");
        }
    }

    #endregion -- UNITY CALLBACKS --

    private void OnGuiUpdated(GUIType guiType) {
        if (GUIType.MainMenu == guiType) {
            CheckNewMissionNotification();
            UpdateDisabledButtons(); 
        }
    }

    private void OnLeveledUp() {
        // This refreshes only while the main menu is active. Otherwise OnGuiUpdated refreshes the
        // tints when the menu is shown again.
        if (GUIType.MainMenu == guiStateService.ActiveGUI) {
            UpdateDisabledButtons();
        }
    }

    /// <summary>
    /// This only sets tint colors. It does not block clicks; some click handlers check the lock
    /// themselves, while others (stats, class tree, skills, blacksmith, item shop) do not.
    /// </summary>
    private void UpdateDisabledButtons() {
        bottomMenuBar.btnStats.GetComponentInChildren<UISprite>().color
            = mainMenuLockManager.IsCharacterStatsUnlocked()
            ? EnabledButtonTintColor : DisabledButtonTintColor;
        bottomMenuBar.btnRanking.GetComponentInChildren<UISprite>().color
            = mainMenuLockManager.IsRankingUnlocked()
            ? EnabledButtonTintColor : DisabledButtonTintColor;
        bottomMenuBar.btnClassTree.GetComponentInChildren<UISprite>().color
            = mainMenuLockManager.IsClassTreeUnlocked()
            ? EnabledButtonTintColor : DisabledButtonTintColor;
        bottomMenuBar.btnAllies.GetComponentInChildren<UISprite>().color
            = mainMenuLockManager.IsFriendsUnlocked()
            ? EnabledButtonTintColor : DisabledButtonTintColor;
        bottomMenuBar.btnEnemies.GetComponentInChildren<UISprite>().color
            = mainMenuLockManager.IsEnemiesUnlocked()
            ? EnabledButtonTintColor : DisabledButtonTintColor;
        bottomMenuBar.btnSkills.GetComponentInChildren<UISprite>().color
            = mainMenuLockManager.IsTrainerHallUnlocked()
            ? EnabledButtonTintColor : DisabledButtonTintColor;
        bottomMenuBar.btnBlacksmith.GetComponentInChildren<UISprite>().color
            = mainMenuLockManager.IsBlacksmithUnlocked()
            ? EnabledButtonTintColor : DisabledButtonTintColor;
        bottomMenuBar.btnItemShop.GetComponentInChildren<UISprite>().color
            = mainMenuLockManager.IsItemShopUnlocked()
            ? EnabledButtonTintColor : DisabledButtonTintColor;
        floatingButtons.btnPVPBattle.GetComponentInChildren<UISprite>().color
            = mainMenuLockManager.IsPvpUnlocked()
            ? EnabledButtonTintColor : DisabledButtonTintColor;
    }

    private void CheckNewMissionNotification() {
        if (NewMissionIcon == null && player.PlayerMissions.GetNewMissionCount() > 0) {
        }
    }

    public void SetupTrainingWindow() {
        foreach (TrainingWindow.EnemyCard Card in trainingWindow.EnemyCards) {
            Card.Init();
            UIEventListener.Get(Card.SparButton.gameObject).onClick += OnClick_SparEnemy; // Setup Click
        }
        UIEventListener.Get(trainingWindow.ExitWindowButton.gameObject).onClick += OnClick_Exit_Training;
    }

    private void SetButtonEventHooks() {
        UIEventListener.Get(bottomMenuBar.btnStats).onClick += OnClick_Stats;
        UIEventListener.Get(bottomMenuBar.btnRanking).onClick += OnClick_Ranking;
        UIEventListener.Get(bottomMenuBar.btnClassTree).onClick += OnClick_ClassTree;
        UIEventListener.Get(bottomMenuBar.btnAllies).onClick += OnClick_Allies;
        UIEventListener.Get(bottomMenuBar.btnEnemies).onClick += OnClick_Training;
        UIEventListener.Get(bottomMenuBar.btnSkills).onClick += OnClick_Skills;
        UIEventListener.Get(bottomMenuBar.btnBlacksmith).onClick += OnClick_Blacksmith;
        UIEventListener.Get(bottomMenuBar.btnItemShop).onClick += OnClick_ItemShop;
        UIEventListener.Get(bottomMenuBar.btn6wavesXSell).onClick += OnClick_6wavesXSell;
        UIEventListener.Get(bottomMenuBar.btnDiamondOffers).onClick += OnClick_6wavesOffers;
        UIEventListener.Get(floatingButtons.btnMissions).onClick += OnClick_Missions;
        UIEventListener.Get(floatingButtons.btnPVPBattle).onClick += OnClick_PVPBattle;
        
        UIEventListener.Get(floatingButtons.btnQuest).onClick += OnClick_Quests;

        UIEventListener.Get(quickBattlePopup.btnExit.gameObject).onClick += OnClick_QuickBattle_Exit;
        UIEventListener.Get(quickBattlePopup.btnQuickBattle.gameObject).onClick += OnClick_QuickBattle_QuickBattle;
        UIEventListener.Get(quickBattlePopup.btn2vs2.gameObject).onClick += OnClick_QuickBattle_2vs2;
        UIEventListener.Get(quickBattlePopup.btnSearch.gameObject).onClick += OnClick_QuickBattle_Search;
    }

    private void SetupAlliesWindow() {
        UIEventListener.Get(alliesWindow.CloseButton.gameObject).onClick += OnClick_CloseAlliesWindow;
        UIEventListener.Get(alliesWindow.InviteFriendsButton.gameObject).onClick += OnClick_FacebookInviteFriends;
    }

    private void OnClick_FacebookInviteFriends(GameObject buttonGameObject) {
        Debug.Log("==Clicked MainMenuNGUI#OnClick_FacebookInviteFriends==");
        platformService.ShowPlayerInviteDialog();
    }

    private void OnClick_CloseAlliesWindow(GameObject buttonGameObject) {
        alliesWindow.AlliesWindowGUI.SetActiveRecursively(false);
    }

    private void FightAlly(GameObject buttonGameObject) {
        Debug.Log("Clicked Fight Ally Request!");

        FbAlly fbAlly = GetAllyContainerOfButton(buttonGameObject).fbAlly;
        // Checks run in order: friend online, friend level 5 or above, then own level 5 or above.
        // Only the first failing rule is reported.
        if (!fbAlly.Online) {
            popupService.DisplayError("Request Failed! Friend is not online...");
        }
        else if (fbAlly.Level < 5) {
            popupService.DisplayError("Your friend must be level 5 before accepting a PvP Challenge!");
        }
        else if (charactersDataContainer.ActivePlayer.PlayerCommonData.Level < 5) {
            popupService.DisplayError("You must be level 5 to challenge your friend!");
        }
        else {
            serverConnectionService.RequestAllyDuel(fbAlly.FriendInfo.PlayerId);
        }
    }

    private void GiftAlly(GameObject buttonGameObject) {
        Debug.Log("Gift Ally Request!");

        AllyItemContainer container = GetAllyContainerOfButton(buttonGameObject);

        // The daily limit is checked before the per-ally cooldown, so the daily message takes
        // precedence.
        if (friendsManager.CanGiftAllies()) {
            if (container.fbAlly.CanGiveAP()) {
                // The gift time is stamped locally before the server call, so CanGiveAP refuses a
                // second gift to this ally right away without waiting for a response.
                container.fbAlly.TimeOfLastApGiftInMs = DateUtil.CurrentEpocTimeMillis();
                serverConnectionService.GiveAp(container.fbAlly.FriendInfo.PlayerId);
                analyticsService.LogGiftAction("GIFT_AP");
            }
            else {
                popupService.DisplayError(string.Format("You can't gift this ally for another {0}",
                    container.fbAlly.getTimeToNextGiftString()));
            }
        }
        else {
            popupService.DisplayError("You have already reached the max gifts per day! Try again tomorrow.");
        }
    }

    private AllyItemContainer GetAllyContainerOfButton(GameObject buttonGameObject) {
        // The Fight and Gift buttons sit at "Panel/Button_*" under the item, so the grandparent is
        // the ally item. Its name ends in the platform id, so "Friend_Item_0_12_98765" gives
        // 98765.
        string[] split = buttonGameObject.transform.parent.parent.name.Split('_');
        long playerPlatformId = long.Parse(split[split.Length - 1]);

        // This throws if no container was registered for that id. Containers are only added in
        // UpdateAlliesItems.
        AllyItemContainer allyItemContainer = allyItemContainers[playerPlatformId];
        return allyItemContainer;
    }

    private void UpdateAlliesItems() {
        Debug.Log("FB Ally Count: " + friendsManager.GetAllies().Count);

        List<FbAlly> allies = friendsManager.GetAllies();
        // The scrolling camera is disabled when there are no allies to drag.
        alliesWindow.DragableCamera.gameObject.SetActiveRecursively(allies.Count > 0);

        for (int i = 0; i < allies.Count; i++) {
            FbAlly ally = allies[i];
            Debug.Log("Looping ally : " + ally.FriendInfo.Name);
            
            AllyItemContainer allyItemContainer;
            if (allyItemContainers.ContainsKey(ally.FriendInfo.PlayerId.PlatformId)) {
                allyItemContainer = allyItemContainers[ally.FriendInfo.PlayerId.PlatformId];
            }
            else {
                allyItemContainers[ally.FriendInfo.PlayerId.PlatformId] = allyItemContainer = new AllyItemContainer();
            }

            var go = GetAllyItemObject(allyItemContainer, ally);
            go.transform.parent = alliesWindow.AllieItemsGrid.transform;
            go.transform.FindChild("Panel/Label_level").GetComponent<UILabel>().text = ally.Level.ToString();
            go.transform.FindChild("Panel/Label_name").GetComponent<UILabel>().text = ally.FriendInfo.Name;
            go.GetComponent<ItemDraggableScript>().draggableCamera = alliesWindow.DragableCamera;
		}
        // Reposition lays out the newly parented items in the grid. It is called once after the
        // loop rather than per item.
        alliesWindow.AllieItemsGrid.GetComponent<UIGrid>().Reposition();
    }

    private GameObject GetAllyItemObject(AllyItemContainer allyItemContainer, FbAlly ally) {
        GameObject allyItemObject;
        if (allyItemContainer.allyItemObject == null) {
            allyItemObject = allyItemContainer.allyItemObject = (GameObject) Instantiate(alliesWindow.AllyItemTemplate);
            allyItemContainer.fbAlly = ally;

            // The name encodes online flag (0 online, 1 offline), level and platform id.
            // GetAllyContainerOfButton relies on the platform id staying the last "_" part.
            allyItemObject.name = "Friend_Item_" + (ally.Online ? "0_": "1_") + ally.Level + "_" + ally.FriendInfo.PlayerId.PlatformId;

            var onlineStatusLabel = allyItemObject.transform.FindChild("Panel/Label_OnlineStatus").GetComponent<UILabel>();
            string onlineStatusText = onlineStatusLabel.text = ally.Online ? "Online" : "Offline";
            // This listener and the button hooks are added only when the item object is first
            // created. Reused items keep their original subscriptions and only get fbAlly
            // replaced.
            friendCallbacks.OnFbFriendStatusChanged += allyItemContainer.statusListener = new AllyStatusListener(allyItemContainer, onlineStatusLabel).OnOnlineStatusChanged;

            UIEventListener.Get(allyItemObject.transform.FindChild("Panel/Button_Fight").gameObject).onClick += FightAlly;
            UIEventListener.Get(allyItemObject.transform.FindChild("Panel/Button_Gift").gameObject).onClick += GiftAlly;

            SetupAllyImage(allyItemObject, ally);
        }
        else {
            allyItemContainer.fbAlly = ally;

            allyItemObject = allyItemContainer.allyItemObject;
            // On reuse the placeholder sprite is hidden again and the picture is re-downloaded
            // into the existing "ProfilePicture" texture created by SetupAllyImage.
            allyItemObject.transform.FindChild("Panel/Sprite_Ally_Image").gameObject.SetActiveRecursively(false);

            Debug.Log("Updating for ally: " + ally.FriendInfo.PictureURL);
            Transform profilePictureTransform = allyItemObject.transform.FindChild("ProfilePicture");
            imageDownloader.DownloadImage(ally, new UITexture2DWrapper(profilePictureTransform.gameObject.GetComponent<UITexture>()));
        }
        return allyItemObject;
    }

    private void SetupAllyImage(GameObject allyItemObject, FbAlly ally) {
        // A texture widget is created with the name "ProfilePicture", which the reuse path in
        // GetAllyItemObject looks up by that name.
        UITexture allyUiTexture = NGUITools.AddWidget<UITexture>(allyItemObject);
        allyUiTexture.gameObject.name = "ProfilePicture";

        Texture2DWrapper texture2DWrapper = new UITexture2DWrapper(allyUiTexture);
        allyUiTexture.material = new Material(Shader.Find("Mobile/VertexLit"));
        allyUiTexture.material.mainTexture = texture2DWrapper.Texture;

        imageDownloader.DownloadImage(ally, texture2DWrapper);

        // The placeholder sprite is hidden, and its position and scale are copied so the
        // downloaded picture takes its place.
        var mPic = allyItemObject.transform.FindChild("Panel/Sprite_Ally_Image");
        mPic.transform.gameObject.SetActiveRecursively(false);
        allyUiTexture.gameObject.transform.position = mPic.position;
        allyUiTexture.transform.localScale = mPic.localScale;
    }

	public void OnClick_Stats(GameObject go) {
        guiManager.GoToInn();
	}

	public void OnClick_Ranking(GameObject go) {
        if (mainMenuLockManager.IsRankingUnlocked())
        {
            rankingWindow.ShowRankingWindow();
            guiStateService.OpenedRankingWindow();
        } 
        else 
        {
            popupService.DisplayError(string.Format("Ranking Locked Until Level {0}!", MainMenuLockManager.RANKING_UNLOCK_LEVEL));
        }
    }

    public void OnClick_ClassTree(GameObject go) {
        guiManager.GoToClassTree();
    }

    public void OnClick_Allies(GameObject go) {
        if (mainMenuLockManager.IsFriendsUnlocked())
        {
            alliesWindow.AlliesWindowGUI.SetActiveRecursively(true);
            UpdateAlliesItems();
            guiStateService.OpenedAlliesWindow();
        }
        else 
        {
            popupService.DisplayError(string.Format("Allies Locked Until Level {0}!", MainMenuLockManager.FRIENDS_UNLOCK_LEVEL));
        }
    }

    public void OnClick_Training(GameObject go) {
        if (mainMenuLockManager.IsEnemiesUnlocked())
        {
            UpdateUnlockedCards();
            trainingWindow.TrainingWindowGUI.SetActiveRecursively(true);
            guiStateService.OpenedEnemiesWindow();
        }
        else 
        {
            popupService.DisplayError(string.Format("Training Locked Until Level {0}!", MainMenuLockManager.ENEMIES_UNLOCK_LEVEL));
        }
    }

    public void OnClick_Skills(GameObject go) {
        guiManager.GoToSkillShop();
    }

    public void OnClick_Blacksmith(GameObject go) {
        guiManager.GoToBlacksmithShop();
    }

    public void OnClick_ItemShop(GameObject go) {
        guiManager.GoToItemShop();
    }

    public void OnClick_6wavesXSell(GameObject go) {
        Debug.Log("MainMenuNGUI#OnClick_6wavesXSell. Is currently displayed? : " + isXSellOverlayDisplayed);
        // The flag stops a second overlay from opening until OnHideXSellOverlay is called by the
        // SDK dismissal callback.
        if (!isXSellOverlayDisplayed) {
            isXSellOverlayDisplayed = true;
            SWavesUnity.Instance.ShowCrossSellView();
        }
    }

    public void OnClick_6wavesOffers(GameObject gameObject) {
        // This works the same way as the cross-sell flag and is cleared by OnHideOffersOverlay.
        if (!isOfferwallDisplayed) {
            isOfferwallDisplayed = true;
            SWavesUnity.Instance.ShowOfferWall();
        }
    }

    private void OnHideXSellOverlay() {
        Debug.Log("On hide xsell overlay called!");
        isXSellOverlayDisplayed = false;
    }

    private void OnHideOffersOverlay() {
        isOfferwallDisplayed = false;
    }

    public void OnClick_Exit_Training(GameObject go)
    {
        trainingWindow.TrainingWindowGUI.SetActiveRecursively(false);
    }

    public void OnClick_SparEnemy(GameObject go) {        
        
        // This reads the id from the clicked button's name in the same "Btn_Fight_#" format as
        // EnemyCard.Init, and uses it directly as an index into the challenger list.
        byte challengerId = byte.Parse(go.name.Split('_')[2]);

        ChallengerInfo challengerInfo = challengersManager.GetChallengers()[challengerId];

        // Clicks on locked challengers do nothing, with no message.
        if (!challengerInfo.Locked) 
        {
            trainingWindow.TrainingWindowGUI.SetActiveRecursively(false);
            guiManager.RequestEnemyTraining(challengerInfo);
        }
    }

    private void UpdateUnlockedCards() {
        if (challengersManager != null) {
            foreach (TrainingWindow.EnemyCard card in trainingWindow.EnemyCards) {
                // ChallengerId must be a valid index into GetChallengers(). It is only filled by
                // EnemyCard.Init, so SetupTrainingWindow has to run first.
                bool isLocked = challengersManager.GetChallengers()[card.ChallengerId].Locked;
                // The sprite is swapped only when its lock state changed, so opening the window
                // repeatedly does not rewrite sprites that are already correct.
                if (isLocked && card.CardImage.spriteName != trainingWindow.LockedSpriteImageName) {
                    NGuiUtil.UpdateSpriteImage(card.CardImage, trainingWindow.LockedSpriteImageName);
                } else if (!isLocked && card.CardImage.spriteName == trainingWindow.LockedSpriteImageName) {
                    NGuiUtil.UpdateSpriteImage(card.CardImage, card.CachedSpriteImageName);
                }
            }
        }
    }

    public void OnClick_Missions(GameObject go) {
        missionsWindowController.ShowMissionsWindow();
    }

    public void OnClick_PVPBattle(GameObject go) {
        if (mainMenuLockManager.IsPvpUnlocked())
        {
            quickBattlePopup.goRoot.SetActiveRecursively(true);
            guiStateService.OpenedPvpWindow();
        }
        else 
        {
            popupService.DisplayError(string.Format("PvP Locked Until Level {0}!", MainMenuLockManager.PVP_UNLOCK_LEVEL));
        }
    }

    public void OnClick_QuickBattle_Exit(GameObject go) {
        Debug.Log("OnClick Exit!");
        quickBattlePopup.goRoot.SetActiveRecursively(false);
    }

    public void OnClick_QuickBattle_QuickBattle(GameObject go) {
        Debug.Log("OnClick Quickbattle!");
        // The popup is closed before the checks, so it is gone whether or not a search starts.
        quickBattlePopup.goRoot.SetActiveRecursively(false);
        // Checks run in order: enough AP for a player battle, at least one equipped skill, then no
        // server shutdown. Only the first failing rule shows a popup.
        if (charactersDataContainer.ActivePlayer.PlayerCommonData.Ap < GameConfig.GetIntParam("AP_COST_TO_BATTLE_PLAYER")) {
            popupService.DisplayNeedAp();
            SendMessage("EnableMainMenuMgr");
        }
        else if (charactersDataContainer.ActivePlayer.GetEquippedSkills().Count == 0) {
            popupService.DisplayError(NEED_EQUIPPED_SKILLS_ERROR);
        }
        else if (ServerShutdownState.IsInShutdown) {
            popupService.DisplayCantBattleDuringServerRestart();
        }
        else {
            Debug.Log("Searching for opponent!");
            // The searching popup is shown before the join request, so its cancel option exists
            // for the whole search.
            popupService.DisplaySearchingForOpponent(new CancelQuickBattleButtonOption(serverConnectionService));
            serverConnectionService.JoinQuickBattle();
        }
    }

    public void OnClick_QuickBattle_2vs2(GameObject go) {
    }

    public void OnClick_QuickBattle_Search(GameObject go) {
    }

    public void OnClick_Quests(GameObject go) {
        questWindowController.ShowQuestWindow();
    }

#region -- Tutorial Notifications --

    public void RegisterStatsTutorialNotification(Action callback) {
        GameObject instance = CreateNewIcon(newButtonPositions.NewCaracterStatsButtonPosition.transform.position);
        // This handler is added alongside OnClick_Stats, so the normal stats click still happens.
        // The handler fires once, removing the new icon and then itself.
        UIEventListener.Get(bottomMenuBar.btnStats).onClick += new NotificationHandler(callback, instance, bottomMenuBar.btnStats).OnClickedNotification;
    }

    public void RegisterRankingTutorialNotification(Action callback) {
    }

    public void RegisterAlliesTutorialNotification(Action callback) {

    }

    public void RegisterTrainingTutorialNotification(Action callback) {

    }

    public void RegisterPvpTutorialNotification(Action callback) {

    }

    public void RegisterItemShopNotification(Action callback) {

    }

    private class NotificationHandler {

        private readonly Action callback;
        private readonly GameObject newButtonInstance;
        private readonly GameObject listenedObject;

        public NotificationHandler(Action callback, GameObject newButtonInstance, GameObject listenedObject) {
            this.callback = callback;
            this.newButtonInstance = newButtonInstance;
            this.listenedObject = listenedObject;
        }

        internal void OnClickedNotification(GameObject gameObject) {
            // The icon is destroyed and the callback runs before unsubscribing, so the callback
            // runs exactly once per registration.
            Destroy(newButtonInstance);
            callback.Invoke();
            UIEventListener.Get(listenedObject).onClick -= OnClickedNotification;
        }
    }
#endregion

    private GameObject CreateNewIcon(Vector3 spawnPosition) {
        GameObject instance = (GameObject)Instantiate(NewIconPrefab);
        // The icon is parented to the menu, so it is destroyed along with it. It is then placed at
        // the given world position.
        instance.transform.parent = this.transform;
        instance.transform.position = spawnPosition;
        return instance;
    }
}
