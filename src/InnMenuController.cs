/*
 * Connects InnMenuGUI to the active player and the injected services. Init finds the GUI, hands it
 * the player, subscribes to GUI and service events, and requests rank info. It locks navigation
 * when a tutorial object is present. FixedUpdate pushes stats to the GUI and disables it while a
 * popup shows. Buying a skill slot goes button, then checks, then confirmation popup, then
 * SkillSlotConfirmedButtonOption, which asks DiamondPurchaseService for the purchase; the result
 * arrives in OnDiamondPurchaseRecieved. OnDestroy removes the subscriptions.
 */
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Diamonds;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.DuelingBlades.Inn.gui.ActionHandler;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Popup_Window.Options;
using CalvoTra.DuelingBlades.Rank;
using CalvoTra.DuelingBlades.Tutorial.MainMenu;
using CalvoTra.Duelingblades.Network;
using CalvoTra.UnityCommons.Analytics;
using UnityEngine;
using MenuOption = CalvoTra.DuelingBlades.Inn.gui.MenuOption;
using InnTab = CalvoTra.DuelingBlades.Inn.gui.InnTab;
using GUIStateService = CalvoTra.DuelingBlades.GUIUtility.GUIStateService;

public class InnMenuController : GUIController
{
    private InnMenuGUI gui;
    GamePlayer player;
    /// <summary>
    /// Holds the value returned by RequestPlayerRankInfo until the rank callback clears it.
    /// UpdateStats skips the rank while it is true.
    /// </summary>
    bool loadingRank;

    PlayerRankInfo playerRankInfo;

    /// <summary>
    /// All services are taken from the injector when the component instance is created, before Init
    /// runs.
    /// </summary>
    CharactersDataContainer charactersDataContainer = CalvoTra.DuelingBlades.Injection.DuelingBladesInjector.CharactersDataContainer;
    private CalvoTra.UnityCommons.Util.Loading.ILoadLevelUtil loadLevelUtil = CalvoTra.DuelingBlades.Injection.DuelingBladesInjector.ILoadLevelUtil;
    PlayerService playerService = CalvoTra.DuelingBlades.Injection.DuelingBladesInjector.PlayerService;
    IServerConnectionService serverConnectionService = CalvoTra.DuelingBlades.Injection.DuelingBladesInjector.IServerConnectionService;
    PlatformService platformService = CalvoTra.DuelingBlades.Injection.DuelingBladesInjector.PlatformService;
    DiamondPurchaseService diamondPurchaseService = CalvoTra.DuelingBlades.Injection.DuelingBladesInjector.DiamondPurchaseService;
    PopupService popupService = CalvoTra.DuelingBlades.Injection.DuelingBladesInjector.PopupService;
    RankService rankService = CalvoTra.DuelingBlades.Injection.DuelingBladesInjector.RankService;
    GUIStateService guiStateService = CalvoTra.DuelingBlades.Injection.DuelingBladesInjector.GUIStateService;
    string MSG_NOT_ENOUGH_DIAMONDS = "Sorry, you don't have enough diamonds for this purchase.";
    string MSG_ALL_SLOTS_UNLOCKED = "You have already unlocked all possible skill slots.";
    /// <summary>
    /// Config key whose integer value is the diamond price for one skill slot.
    /// </summary>
    string SKILL_UNLOCK_COST_PARAM = "SKILL_SLOT_UNLOCK_COST";
    /// <summary>
    /// Const, and therefore static, so the nested option class can read it without an outer
    /// instance.
    /// </summary>
    const string MSG_SKILL_SLOT_COMMODITY = "skill_slot";
    string MSG_SKILL_SLOT_CONFIRM = "Are you sure you would like to purchase a skill slot?";

    public override void Init()
    {
        // Needs a scene object named InnMenuGUI carrying an InnMenuGUI component.
        gui = GameObject.Find("InnMenuGUI").GetComponent<InnMenuGUI>();
        gui.controller = this;

        if (charactersDataContainer != null)
        {
            player = charactersDataContainer.ActivePlayer;
            gui.Init(player);

            gui.SetInventoryActionHandler(new InventoryActionHandler(serverConnectionService, player));

            gui.OnExitButtonClicked += OnExitButtonClicked;
            gui.OnBuySkillSlotButtonClicked += OnBuySkillSlotButtonClicked;
            gui.OnInventoryOptionSelected += OnInventoryOptionSelected;
            gui.OnSkillFilterSelected += OnSkillFilterSelected;

            // Must come after player is set, because it subscribes to the player's inventory.
            registerEventListeners();

            if (rankService != null)
            {
                rankService.OnReceivedPlayerRankInfo += OnUpdatedPlayerRankInfo;
                loadingRank = rankService.RequestPlayerRankInfo();
            }
            
            // While the main menu tutorial exists, exit, menu buttons and page window are
            // disabled.
            if (GameObject.Find("MainMenuTutorial") != null)
            {
                gui.EnableExitButton(false);
                gui.EnableMenuButtons(false);
                gui.EnablePageWindow(false);
            }
        }
    }

    void OnDestroy()
    {
        // Removes the handlers added in registerEventListeners and Init.
        if (playerService != null)
        {
            playerService.OnClassChanged -= OnClassChanged;
            player.PlayerInventory.OnEquippedItem -= OnEquippedItem;
            playerService.OnSkillSlotUnlocked -= gui.OnUpdatedSkillSlotUnlock;
        }

        if (rankService != null)
        {
            rankService.OnReceivedPlayerRankInfo -= OnUpdatedPlayerRankInfo;
        }

        if (diamondPurchaseService != null)
        {
            diamondPurchaseService.OnPurchaseFinalized -= OnDiamondPurchaseRecieved;
        }
    }

    void FixedUpdate()
    {
        if (guiEnabled)
        {
            if (popupService != null)
            {
                // Re-evaluated every tick, so the GUI comes back as soon as the popup closes.
                gui.EnableGUI(!popupService.IsDisplayingPopup());
            }
            if (player != null)
            {
                UpdateStats(player);
            }
        }
    }

    public void Init(InnTab innTab, MenuOption menuOption)
    {
        gui.SetSelectedTab(innTab);
        gui.SetSelectedMenuOption(menuOption);
        // Any option other than Skills shows the character model and syncs its appearance with the
        // equipped class.
        if (menuOption != MenuOption.SKILLS)
        {
            player.CreatureGameObject.SetActiveRecursively(true);
            UpdateLatestPlayerEquipment(player.GetEquippedClass());
        }
        guiStateService.SetInnChanged(innTab, menuOption);
    }

    void registerEventListeners()
    {
        playerService.OnClassChanged += OnClassChanged;
        player.PlayerInventory.OnEquippedItem += OnEquippedItem;
        playerService.OnSkillSlotUnlocked += gui.OnUpdatedSkillSlotUnlock;
        diamondPurchaseService.OnPurchaseFinalized += OnDiamondPurchaseRecieved;
    }

    void UpdateStats(GamePlayer player)
    {
        gui.SetStrength(player.PlayerCommonData.PlayerStats.GetStrength());
        gui.SetDefense(player.PlayerCommonData.PlayerStats.GetDefense());
        gui.SetAgility(player.PlayerCommonData.PlayerStats.GetAgility());
        gui.SetHp(player.PlayerCommonData.PlayerStats.GetMaxHp());

        gui.SetWins(player.BattleStats.Wins);
        gui.SetLosses(player.BattleStats.Losses);
        gui.SetWinsPercent(player.BattleStats.WinPercent);
        gui.SetLongestStreak(player.BattleStats.LongestStreak);

        // Rank fields are pushed only after the rank callback has stored playerRankInfo.
        if (!loadingRank)
        {
            gui.SetPlayerRank(playerRankInfo.WorldRank, playerRankInfo.FriendsRank);
        }
    }

    void OnDiamondPurchaseRecieved(string str, BuyWithDiamondsResult result)
    {
        switch (result)
        {
            case BuyWithDiamondsResult.SUCCESS:
                gui.SetSelectedMenuOption(MenuOption.SKILLS);
                break;
            // OnBuySkillSlotButtonClicked checks the balance before confirming, so this result is
            // logged as an error.
            case BuyWithDiamondsResult.NOT_ENOUGHT_DIAMONDS:
                Debug.LogError("NOT_ENOUGH_DIAMONDS result recieved in the OnDiamondPurchaseRecieved event handler.");
                break;
            default:
                Debug.LogError("Error purchasing skill slot. " + result);
                break;
        }
    }

    void OnUpdatedPlayerRankInfo(PlayerRankInfo playerRankInfo, bool dataUpdated)
    {
        this.playerRankInfo = playerRankInfo;
        this.loadingRank = false;
    }

    private void OnClassChanged(PlayerClass playerClass)
    {
        // The model is refreshed only while it is active; the GUI is told about the class change
        // either way.
        if (player.CreatureGameObject.active)
        {
            UpdateLatestPlayerEquipment(playerClass);
        }
        gui.OnClassChanged(playerClass);
    }

    private void UpdateLatestPlayerEquipment(PlayerClass playerClass)
    {
        foreach (var pair in player.PlayerInventory.GetEquippedItems(playerClass))
        {
            // Only slots whose rendered appearance id differs from the equipped item are reloaded,
            // each in its own coroutine.
            if (player.CharacterGenerator.EquippedTemplates[pair.Key].Appearance.Id != pair.Value.Appearance.Id)
            {
                Debug.Log("Updating Player Render for item slot: " + pair.Key);
                StartCoroutine(player.CharacterGenerator.SetAppearance(pair.Value));
            }
        }
    }

    private void OnEquippedItem(CalvoTra.DuelingBlades.Items.RenderItem item)
    {
        StartCoroutine(player.CharacterGenerator.SetAppearance(item));
    }

    private void OnBuySkillSlotButtonClicked()
    {
        int price = GameConfig.GetIntParam(SKILL_UNLOCK_COST_PARAM);
        // Checks run in order: all slots unlocked, then not enough diamonds, then confirmation.
        // For example, with 5 slots a SkillEquipLevel of 4 counts as fully unlocked.
        if (player.PlayerCommonData.SkillEquipLevel >= gui.TotalSkillSlotCount - 1)
        {
            popupService.DisplayInformation(MSG_ALL_SLOTS_UNLOCKED);
        }
        else if (player.PlayerCommonData.Diamonds < price)
        {
            popupService.DisplayBuyDiamond("SKILL_SLOT");
        }
        else
        {
            popupService.DisplayConfirmation(MSG_SKILL_SLOT_CONFIRM, new SkillSlotConfirmedButtonOption(price));
        }
    }

    void OnExitButtonClicked()
    {
        StartCoroutine(ExitInn());
    }

    System.Collections.IEnumerator ExitInn()
    {
        // Waits one frame before disabling the main menu GUI.
        yield return 0;
        guiManager.EnableGUI<MainMenuGUIConnector>(false);
        MainMenuTutorial.NotifyClickAction(MenuClickAction.EXIT_INN);
    }

    private void OnInventoryOptionSelected()
    {
        MainMenuTutorial.NotifyClickAction(MenuClickAction.INVENTORY_BAG);
    }

    private void OnSkillFilterSelected()
    {
        MainMenuTutorial.NotifyClickAction(MenuClickAction.SKILL_FILTER);
    }

    /// <summary>
    /// The OK option of the skill slot confirmation. It resolves its own services because it has no
    /// reference to the controller.
    /// </summary>
    private class SkillSlotConfirmedButtonOption : ButtonOption
    {
        private readonly int price;
        DiamondPurchaseService diamondPurchaseService = CalvoTra.DuelingBlades.Injection.DuelingBladesInjector.DiamondPurchaseService;
        private readonly PopupService popupService = CalvoTra.DuelingBlades.Injection.DuelingBladesInjector.PopupService;
        CalvoTra.UnityCommons.Analytics.AnalyticsService analyticsService = CalvoTra.DuelingBlades.Injection.DuelingBladesInjector.AnalyticsService;
        CalvoTra.DuelingBlades.Player.PlayerService playerService = CalvoTra.DuelingBlades.Injection.DuelingBladesInjector.PlayerService;
        public SkillSlotConfirmedButtonOption(int price) : base(ButtonOptionType.OK)
        {
            this.price = price;
        }

        public override void HandleEvent()
        {
            popupService.CloseDisplayedPopup();
            diamondPurchaseService.RequestPurchase(MSG_SKILL_SLOT_COMMODITY);
            // Logged when the request is sent, before OnDiamondPurchaseRecieved reports whether it
            // succeeded.
            analyticsService.LogItemPurchase(
              "DIAMOND_PURCHASE",
              "SKILLS",
              MSG_SKILL_SLOT_COMMODITY,
              playerService.ActivePlayer.PlayerCommonData.Level,
              CalvoTra.DuelingBlades.Inn.PurchaseType.DIAMONDS.ToString(),
              price);
        }
    }
}
