/*
 * Drives the inn screen: item shop, blacksmith, stats and trainer hall panels, plus the player
 * model shown beside them. Button clicks, wired in Init and unhooked in OnDestroy, start
 * UpdateInnPanel; it switches the PanelManager's visible panel and tab, then FillShopItemData asks
 * the slider-item factory for that tab's data and draws one pooled row per item. Clicking a row
 * selects it, updates the detail panel, and may preview equipment on the character; buy, sell,
 * equip and skill-slot actions go through the services and refresh the tab from their callbacks.
 * Which rows and tab are current lives in panelMan and shopList, and most handlers read those
 * shared indices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CalvoTra.DuelingBlades.Inn;
using CalvoTra.DuelingBlades.Inn.gui;
using CalvoTra.DuelingBlades.Inn.gui.ActionHandler;
using CalvoTra.DuelingBlades.Inn.gui.Helpers;
using CalvoTra.DuelingBlades.Inn.SliderItems;
using CalmeRex.DuelingBlades.Tutorial.NGUI;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Popup_Window.Options;
using CalvoTra.DuelingBlades.Network.ResponseService;
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.UnityCommons.Util;
using CalvoTra.UnityCommons.Util.Loading;
using CalvoTra.DuelingBlades.Player.Settings;
using CalvoTra.DuelingBlades.GUIUtility;
using CharacterInfo = CalvoTra.DuelingBlades.Inn.gui.Helpers.CharacterInfo;

public class InnMenuNGUI : InnMenuGUI {

    #region Fields
    //Services!
    private ILoadLevelUtil loadLevelUtil = DuelingBladesInjector.ILoadLevelUtil;
    /// <summary>
    /// Each service reference is taken from the injector when the component is constructed, before
    /// Init runs, so the injector must already hold them by then.
    /// </summary>
    private SliderItemFactoryLogic sliderItemFactoryLogic = DuelingBladesInjector.SliderItemFactoryLogic;
    private IServerConnectionService serverConnectionService = DuelingBladesInjector.IServerConnectionService;
    private PlayerService playerService = DuelingBladesInjector.PlayerService;
    private PopupService popupService = DuelingBladesInjector.PopupService;
    private SettingsService settingsService = DuelingBladesInjector.SettingsService;
    private GUIStateService guiStateService = DuelingBladesInjector.GUIStateService;

    /// <summary>
    /// Master switch for most click handlers; when false, tab clicks, buying, selecting and
    /// skill-slot clicks return without doing anything.
    /// </summary>
    protected bool m_bEnableGUI = true;
    protected bool m_bEnableFilterMenu = true;
    protected bool m_bEnableTabMenu = true;
    protected bool m_bEnablePageWindow = true;
    /// <summary>
    /// Checked together with m_bEnableGUI in OnClick_Exit, so the exit button works only when both
    /// are true.
    /// </summary>
    protected bool m_bEnableExitButton = true;
    protected bool m_bEnableMenuButtons = true;

    private const string DEFAULT_INN_ANIMATION = "novice_changeidle";
    /// <summary>
    /// Sentinel for cachedOldEquippedIndex meaning no previously equipped row is waiting to be
    /// redrawn.
    /// </summary>
    internal const int NO_CACHED_EQUIP_ITEM = -1;

    public RenderTexture CharacterRenderTexture;
    public Texture2D EmptyEquipImage;

    public InventoryActionHandler invActionHandler;

    private GamePlayer player;

    public CachedPlayerStats cachedStats;

    public ItemShopPanel shopAppearancePanel, shopItemsPanel, shopMyItemsPanel;
    public BlacksmithShopPanel blacksmithTopPanel, blacksmithPantsPanel, blacksmithWeaponsPanel, blacksmithMyEquipPanel;
    public StatsInventoryPanel statsInventoryPanel;
    public StatsFullInfoPanel statsFullInfoPanel;
    public TrainerHallPanel trainerHallNewSkills, trainerHallMySKills;
    public SkillSlotsFrame skillSlotsPanel;
    public ShopList shopList;
    protected PanelManager panelMan;
    public ResetFrame ResetFrame;
    public GameObject DefaultUnselectedTabMessage;
    public CharacterInfo CharacterInfo;
    private InnCharacterRotator innCharacterRotator = null;
    /// <summary>
    /// Equip slots whose look on the character currently shows a previewed item instead of the
    /// equipped one; ResetCharacterGeneration restores each listed slot from the real inventory and
    /// then empties the list.
    /// </summary>
    private List<EquipSlot> equipSlotsInPreview = new List<EquipSlot>();

    private Quaternion desiredRotation = new Quaternion();
    private bool menuActive = false;
    /// <summary>
    /// Index of the row that held the item equipped before the latest equip request, kept so
    /// OnEquippedUpdate can redraw that row without its equipped overlay.
    /// </summary>
    private int cachedOldEquippedIndex = NO_CACHED_EQUIP_ITEM;
    /// <summary>
    /// Tab that was visible when cachedOldEquippedIndex was set; the cached row is redrawn only if
    /// the same tab is still showing.
    /// </summary>
    private int panelIdOfCachedOldEquipped;

    public UIAtlas AtlasInventoryFemale;
    public UIAtlas AtlasInventoryMale;
    public UIAtlas AtlasInventoryWeapons;
    public UIAtlas AtlasShopItems;
    public UIAtlas AtlasSkillIconsItems;

    /// <summary>
    /// Shown in an error popup when the server answers an equip or unequip skill request with
    /// anything but SUCCESS.
    /// </summary>
    private static readonly String EQUIP_ERROR_TEXT_OPTION = "Server error occurred when equipping the skill. Please try again.";
    private static readonly String UNEQUIP_ERROR_TEXT_OPTION = "Server error occurred when Unquipping the skill. Please try again.";

    /// <summary>
    /// Overlay captions drawn over rows that cannot be bought or used; each starts with a bracketed
    /// NGUI color tag, and REQUIRES_CLASS gets the class name appended.
    /// </summary>
    private static readonly String ALREADY_EQUIPPED = "[FFFFFF]Already Equipped";
    private static readonly String ALREADY_USED = "[FFFFFF]Already Used";
    private static readonly String ALREADY_OWNED = "[FFFFFF]Already Owned";
    private static readonly String NOT_ENOUGH_GOLD = "[FFFF00]Not Enough Gold";
    private static readonly String LEVEL_TOO_LOW = "[FFFFFF]Level too Low";
    private static readonly String REQUIRES_CLASS = "[FF0000]Requires ";

    private static readonly String CONFIRM_SALE = "Are you sure you would like to sell ";

    /// <summary>
    /// Comparison results used by SortBuyableSkills: a negative value places the first item before
    /// the second, a positive one after.
    /// </summary>
    public static readonly int EARLIER_IN_LIST = -1;
    public static readonly int LATER_IN_LIST = 1;

    #endregion

    #region Unity GameObject Overrides

    /// <summary>
    /// Unhooks every NGUI and row event this component added. An exception from any step stops the
    /// remaining unhooks and is logged as a warning instead of escaping from OnDestroy.
    /// </summary>
    private void OnDestroy()
    {
        try
        {
            DestroyGeneralInnHandlers();
            DestroyHandlersItemShop();
            DestroyHandlersBlacksmith();
            DestroyHandlersStats();
            DestroyHandlersTrainerHall();
            DestroyHandlersSkillSlots();

            // Every pooled row got an onSelect handler in InstantiateItemShopElement; this removes
            // it again.
            foreach (GameObject go in shopList.itemDataGO)
                go.GetComponent<ItemDraggableScript>().onSelect -= OnClick_SelectItem;
        }
        catch (Exception e)
        {
            Debug.LogWarning("Tried to unhook events, something probably died already and was null.\n Exception: " + e.Message);
        }
    }

    private void Update()
    {
        // Character rotation input is handled only between SetSelectedTab, which sets menuActive,
        // and ExitInn, which clears it.
        if (this.innCharacterRotator != null && menuActive)
        {
            this.innCharacterRotator.ProcessCharacterRotationEvents();
        }

        CheckEscapeButtonHit();
    }
    private void CheckEscapeButtonHit()
    {
        // Escape leaves the inn only when no popup is open and no tutorial is running, so it
        // cannot close the inn from under a dialog or a tutorial step.
        if (!popupService.IsDisplayingPopup() && Input.GetKeyDown(KeyCode.Escape) && !guiStateService.IsTutorialActive)
        {
            Debug.Log("Back/Escape button called! Exiting Inn");

            ExitInn();
        }
    }
    #endregion

    #region NGUI Handlers

    //**************************************************************************************************
    // General Inn Handlers
    protected void OnClick_Item_ShopTab(GameObject go)
    {
        // Tab ids set here are fixed per panel and read elsewhere: item shop uses 0 shop, 1
        // appearance and 2 my items; blacksmith uses 0 top, 1 pants, 2 weapons and 3 my equipment;
        // stats uses 0 full info and 1 inventory; trainer hall uses 0 new skills and 1 my skills.
        if (m_bEnableGUI)
        {
            StartCoroutine(UpdateInnPanel(false, shopItemsPanel, 0, this.shopItemsPanel.itemPrefabForShopList, MenuOptionFilter.Other));
        }
    }

    protected void OnClick_Item_AppearanceTab(GameObject go)
    {
        if (m_bEnableGUI)
        {
            StartCoroutine(UpdateInnPanel(false, shopAppearancePanel, 1, this.shopItemsPanel.itemPrefabForShopList, MenuOptionFilter.Face, MenuOptionFilter.Hair));
        }
    }

    protected void OnClick_Item_MyItemsTab(GameObject go)
    {
        if (m_bEnableGUI)
        {
            StartCoroutine(UpdateInnPanel(false, shopMyItemsPanel, 2, this.shopMyItemsPanel.itemPrefabForShopList, MenuOptionFilter.Face, MenuOptionFilter.Hair, MenuOptionFilter.Other));
        }
    }

    protected void OnClick_Blacksmith_TopTab(GameObject go)
    {
        if (m_bEnableGUI)
        {
            StartCoroutine(UpdateInnPanel(false, blacksmithTopPanel, 0, this.shopMyItemsPanel.itemPrefabForShopList, MenuOptionFilter.Top));
        }
    }

    protected void OnClick_Blacksmith_PantsTab(GameObject go)
    {
        if (m_bEnableGUI)
        {
            StartCoroutine(UpdateInnPanel(false, blacksmithPantsPanel, 1, this.shopMyItemsPanel.itemPrefabForShopList, MenuOptionFilter.Pants));
        }
    }

    protected void OnClick_Blacksmith_WeaponsTab(GameObject go)
    {
        if (m_bEnableGUI)
        {
            StartCoroutine(UpdateInnPanel(false, blacksmithWeaponsPanel, 2, this.shopMyItemsPanel.itemPrefabForShopList, MenuOptionFilter.Weapon));
        }
    }

    protected void OnClick_Blacksmith_MyEquipment(GameObject go)
    {
        // Before the owned equipment is listed, any previewed shop appearance is undone so the
        // character shows what is really equipped.
        if (m_bEnableGUI)
        {
            ResetCharacterGeneration();
            StartCoroutine(UpdateInnPanel(false, blacksmithMyEquipPanel, 3, this.shopMyItemsPanel.itemPrefabForShopList,
                MenuOptionFilter.Armor, MenuOptionFilter.Weapon, MenuOptionFilter.Top, MenuOptionFilter.Pants));
        }
    }

    protected void OnClick_Stats_Inventory(GameObject go)
    {
        if (m_bEnableGUI)
        {

            // The inventory tab uses the scrolling list, which the full-info tab hides, so the
            // list is shown again and the placeholder message hidden.
            DefaultUnselectedTabMessage.SetActiveRecursively(false);
            this.shopList.scrollingPanel.gameObject.SetActiveRecursively(true);

            StartCoroutine(UpdateInnPanel(false, statsInventoryPanel, 1, this.statsInventoryPanel.itemPrefabForShopList));
        }
    }

    protected void OnClick_Stats_FullInfo(GameObject go)
    {
        if (m_bEnableGUI)
        {
            // Full info has no item list, so the scrolling panel is hidden and
            // UpdateInnPanelForStats skips filling data.
            this.shopList.scrollingPanel.gameObject.SetActiveRecursively(false);
            StartCoroutine(UpdateInnPanelForStats(false, statsFullInfoPanel, 0));
        }
    }

    protected void OnClick_Trainer_NewSkills(GameObject go)
    {
        if (m_bEnableGUI)
        {
            // Only trainer hall tabs pass true, so the skill slot frame appears there and is
            // hidden for every other panel.
            StartCoroutine(UpdateInnPanel(true, trainerHallNewSkills, 0, this.trainerHallMySKills.itemPrefabForShopList));
        }
    }

    protected void OnClick_Trainer_MySkills(GameObject go)
    {
        if (m_bEnableGUI)
        {
            StartCoroutine(UpdateInnPanel(true, trainerHallMySKills, 1, this.trainerHallMySKills.itemPrefabForShopList));
        }
    }

    /// <summary>
    /// Waits one frame, then shows or hides the skill slot frame, switches panel and sets the tab.
    /// The tab must be set before FillShopItemData starts, because GetItemData reads
    /// visiblePanel.CurrentTab to choose which list to load.
    /// </summary>
    private IEnumerator UpdateInnPanel(bool skillSlotsEnabled, ShopPanel shopPanel, int currentTabId, GameObject filledItemShopData, params MenuOptionFilter[] menuOptionFilters)
    {
        yield return 0;

        SkillSlotsFrameEnabled(skillSlotsEnabled);

        panelMan.SwitchToPanel(shopPanel);
        panelMan.visiblePanel.CurrentTab = currentTabId;

        StartCoroutine(FillShopItemData(filledItemShopData, menuOptionFilters));
    }

    /// <summary>
    /// Same switch as UpdateInnPanel for the stats full-info panel, which has no list to fill, so
    /// it only hides the placeholder message.
    /// </summary>
    private IEnumerator UpdateInnPanelForStats(bool skillSlotsEnabled, ShopPanel shopPanel, int currentTabId)
    {
        yield return 0;

        SkillSlotsFrameEnabled(skillSlotsEnabled);

        panelMan.SwitchToPanel(shopPanel);
        panelMan.visiblePanel.CurrentTab = currentTabId;

        DefaultUnselectedTabMessage.SetActiveRecursively(false);
    }
    
    protected void OnClick_BuyWithGold(GameObject go)
    {
        if (m_bEnableGUI)
        {
            // The selected row's data decides the purchase path: items buy with gold directly and
            // report a bool, skills go through a confirmation and report a ResponseResult.
            if (shopList.itemData[panelMan.selectedItemIndex] is BuyItemSliderItem)
            {
                ((BuyItemSliderItem)shopList.itemData[panelMan.selectedItemIndex]).BuyWithGold(OnPurchaseResult);
            }
            else if (shopList.itemData[panelMan.selectedItemIndex] is BuySkillSliderItem)
            {
                ((BuySkillSliderItem)shopList.itemData[panelMan.selectedItemIndex]).ConfirmBuySkill(OnPurchaseSkill);
            }
        }
    }

    private void OnPurchaseSkill(ResponseResult result)
    {
        // On success the bought skill's row is removed and the selection cleared; any other result
        // leaves the list as it is.
        if (result == ResponseResult.SUCCESS)
        {
            shopList.RemoveAt(shopList.selectedIndex);
            ResetSelectedState();
        }
    }

    protected void OnPurchaseResult(bool bPurchased)
    {
        // A successful purchase reloads the current tab so ownership overlays and lists reflect
        // the new item; a failed one changes nothing here.
        if (bPurchased)
        {
            UpdateSelectedTab();
        }
    }

    /// <summary>
    /// Reloads the visible tab by calling the same click handler the tab button uses. The match is
    /// on the exact panel type, and tabs without a case, such as blacksmith tab 3, are not reloaded
    /// by this method.
    /// </summary>
    public void UpdateSelectedTab()
    {
        //make sure this stupidity is re-indexed~
        if (panelMan.visiblePanel.GetType() == typeof(BlacksmithShopPanel))
        {
            switch (panelMan.visiblePanel.CurrentTab)
            {
                case 0:
                    OnClick_Blacksmith_TopTab(gameObject);
                    break;
                case 1:
                    OnClick_Blacksmith_PantsTab(gameObject);
                    break;
                case 2:
                    OnClick_Blacksmith_WeaponsTab(gameObject);
                    break;
            }
        }
        else if (panelMan.visiblePanel.GetType() == typeof(ItemShopPanel))
        {
            switch (panelMan.visiblePanel.CurrentTab)
            {
                case 0:
                    OnClick_Item_ShopTab(gameObject);
                    break;
                case 1:
                    OnClick_Item_AppearanceTab(gameObject);
                    break;
                case 2:
                    OnClick_Item_MyItemsTab(gameObject);
                    break;
            }
        }
        else if (panelMan.visiblePanel.GetType() == typeof(StatsInventoryPanel))
        {
            switch (panelMan.visiblePanel.CurrentTab)
            {
                case 0:
                    OnClick_Stats_FullInfo(gameObject);
                    break;
                case 1:
                    OnClick_Stats_Inventory(gameObject);
                    break;
            }
        }
    }

    //**************************************************************************************************
    // Item Shop Handlers
    protected void OnClick_BuyWithDiamond(GameObject go)
    {
        // Diamond purchase only applies to item rows; skill rows selected here are ignored.
        if (m_bEnableGUI && shopList.itemData[panelMan.selectedItemIndex] is BuyItemSliderItem)
        {
            ((BuyItemSliderItem)shopList.itemData[panelMan.selectedItemIndex]).BuyWithDiamonds(OnPurchaseResult);
        }
    }

    protected void OnClick_Exit(GameObject go)
    {
        if (m_bEnableGUI && m_bEnableExitButton)
        {
            ExitInn();
        }
    }

    /// <summary>
    /// Leaves the inn: hides the skill frame, restores previewed appearance, hides the rotation
    /// collider and the character, and starts the generator cleanup before calling the base exit.
    /// The OnEquippedItem handler added in SetSelectedTab is removed here, so each SetSelectedTab
    /// must be matched by one exit.
    /// </summary>
    private void ExitInn()
    {
        SkillSlotsFrameEnabled(false);
        ResetCharacterGeneration();
        DefaultUnselectedTabMessage.SetActiveRecursively(false);
        CharacterInfo.CharacterRotationCollider.gameObject.SetActiveRecursively(false);
        player.CreatureGameObject.SetActiveRecursively(false);
        StartCoroutine(player.CharacterGenerator.Cleanup());

        ExitButtonClicked();
        player.PlayerInventory.OnEquippedItem -= OnEquippedUpdate;
        menuActive = false;
    }

    //**************************************************************************************************
    // Trainer Hall Handlers

    protected void OnClick_BuySkillSlot(GameObject go)
    {
        BuySkillSlotClicked();
    }

    protected void OnClick_SkillSlot(GameObject go)
    {
        // Slot clicks act only while the visible panel is on tab 1, the trainer hall's own-skills
        // tab, where the slot frame is shown.
        if (m_bEnableGUI && panelMan.visiblePanel.CurrentTab == 1)
        {
            Debug.Log(string.Format("{0} - {1}", "InnMenuNGUI::OnClick_SkillSlot", "Called"), this);

            // Slot objects carry their number after the last underscore; a name ending in _3
            // parses to 3, which becomes SelectedIndex 2 below.
            int selectedIndex = int.Parse(go.name.Substring(go.name.LastIndexOf("_") + 1));
            string spriteName = go.GetComponent<UISprite>().spriteName;
            InventorySkillSliderItem selectedSkillItem = shopList.SelectedData as InventorySkillSliderItem;

            // In EquippingSkill state, set by OnClick_EquipSkill, this click picks the target
            // slot: the state is cleared, locked slots are ignored, and the selected skill is
            // equipped into the clicked slot or unequipped if it already is.
            if (skillSlotsPanel.State == SkillSlotsFrame.States.EquippingSkill)
            {
                skillSlotsPanel.State = SkillSlotsFrame.States.NONE;

                if (SkillClicked_HandleLocked(spriteName))
                    return;

                skillSlotsPanel.SelectedIndex = selectedIndex - 1;
                skillSlotsPanel.selectedSlot.transform.position = go.transform.position;

                // The Skill is found by matching the selected row's display name against the
                // player's skill names; First throws if no skill has that name.
                Skill skillIDForEquip = player.PlayerSkills.GetSkills().First(s => s.Name == shopList.SelectedData.GetNameToDisplay());

                if (selectedSkillItem.AlreadyEquipped())
                {
                    SendMessage_UnequipSkill(skillIDForEquip);
                }
                else
                {
                    SendMessage_EquipSkill(skillIDForEquip);
                }
                skillSlotsPanel.State = SkillSlotsFrame.States.NONE;
                skillSlotsPanel.UpdateSlots(playerService.ActivePlayer);
            }
            else if (skillSlotsPanel.State == SkillSlotsFrame.States.NONE)
            {
                if (SkillClicked_HandleLocked(spriteName))
                    return;

                skillSlotsPanel.SelectedIndex = SkillSlotsFrame.NO_SELECTED_SLOT;
                skillSlotsPanel.selectedSlot.transform.position = go.transform.position;

                if (SkillClicked_HandleEmpty(spriteName))
                    return;

                //Post Skill equipped handle
                IItemSlider itemSlider = shopList.itemData.Find(isdr => isdr.GetIconName() == spriteName);

                //if this list contains false data bad things happen (mr. crash)
                if (itemSlider != null)
                {
                    GameObject itemGO = shopList.itemDataGO.Find(goToFind => goToFind.GetComponentInChildren<UILabel>().text == itemSlider.GetNameToDisplay());

                    if (itemGO != null)
                    {
                        //clamp view to last selected item:
                        Vector3 viewAdjust = itemGO.transform.position - shopList.dragCam.transform.position;
                        // Only x and y are shifted so the drag camera keeps its depth. With the
                        // row at (3,-2,0) and the camera at (1,0,-10), the shift is (2,-2,0) and
                        // the camera moves to (3,-2,-10).
                        viewAdjust.z = 0;
                        shopList.dragCam.transform.position = shopList.dragCam.transform.position + viewAdjust;
                        //set IItemSlider object in shopList so the equip button can use this item for Skill stuff!
                        UpdateSelectItem(itemGO);
                        //open shopWindow for this item.
                        ((TrainerHallPanel)panelMan.visiblePanel).lblEquipSkill.text = "UnEquip";
                    }
                }
            }
        }
    }

    /// <summary>
    /// True for a slot showing the locked sprite; callers return early on true.
    /// </summary>
    private bool SkillClicked_HandleLocked(string spriteName)
    {
        if (spriteName == SkillSlotsFrame.SPRITE_SKILL_LOCKED)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// True for an unlocked slot with no skill in it, identified by its sprite name.
    /// </summary>
    private bool SkillClicked_HandleEmpty(string spriteName)
    {
        if (spriteName == SkillSlotsFrame.SPRITE_SKILL_UNLOCKED)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// If the selected skill is equipped, this button unequips it at once. Otherwise it enters
    /// EquippingSkill state and preselects the first slot with the empty unlocked sprite, falling
    /// back to FIRST_SELECTED_SLOT when none is empty; the next slot click finishes the equip.
    /// </summary>
    protected void OnClick_EquipSkill(GameObject go)
    {
        InventorySkillSliderItem selectedSkillItem = shopList.SelectedData as InventorySkillSliderItem;

        if (selectedSkillItem.AlreadyEquipped())
        {
            SendMessage_UnequipSkill(selectedSkillItem.Skill);
            return;
        }

        Skill skillIDForEquip = selectedSkillItem.Skill;
        skillSlotsPanel.State = SkillSlotsFrame.States.EquippingSkill;
        skillSlotsPanel.SelectedIndex = SkillSlotsFrame.FIRST_SELECTED_SLOT;

        for (int i = 0; i < skillSlotsPanel.slots.Count; i++)
        {
            if (skillSlotsPanel.slots[i].GetComponent<UISprite>().spriteName == SkillSlotsFrame.SPRITE_SKILL_UNLOCKED)
            {
                skillSlotsPanel.SelectedIndex = i;
                break;
            }
        }
    }
  
    private void SendMessage_EquipSkill(Skill skill)
    {
        // The slot index is narrowed to a byte for the server request and the later local update.
        byte skillSlot = (byte)skillSlotsPanel.SelectedIndex;
        serverConnectionService.EquipSkill(playerService.ActivePlayer.PlayerCommonData.PlayerClassTemplate.PlayerClass, skill.SkillId, skillSlot, EquipSkillResponseHandler);
    }

    /// <summary>
    /// Reads the selected row and slot when the response arrives, not when the request was sent, so
    /// both must still match the request; on success the local player, slot frame and detail panel
    /// are updated to match the server.
    /// </summary>
    private void EquipSkillResponseHandler(ResponseResult result)
    {
        if (result == ResponseResult.SUCCESS)
        {
            Skill equippedSkill = (shopList.itemData[shopList.selectedIndex] as InventorySkillSliderItem).Skill;
            //Update skillslot Panel
            byte equippedSkillSlot = (byte)skillSlotsPanel.SelectedIndex;
            playerService.EquipSkill(equippedSkill.SkillId, equippedSkillSlot);
            skillSlotsPanel.UpdateSlots(playerService.ActivePlayer);
            panelMan.visiblePanel.UpdatePanel(shopList.itemData[panelMan.selectedItemIndex]);
        }
        else
        {
            popupService.DisplayError(EQUIP_ERROR_TEXT_OPTION);
        }
    }

    private void SendMessage_UnequipSkill(Skill skill)
    {
        // The slot is stored before the request because the response carries only a result, and
        // the handler needs the slot to clear locally. First throws if the skill is not among the
        // equipped skills.
        skillSlotsPanel.skillSlotToRemove = player.GetEquippedSkills().First(es => es.Skill == skill).EquippedSlot;
        serverConnectionService.UnequipSkill(playerService.ActivePlayer.PlayerCommonData.PlayerClassTemplate.PlayerClass, skill.SkillId, UnequipSkillResponseHandler);
    }

    private void UnequipSkillResponseHandler(ResponseResult result)
    {
        if (result == ResponseResult.SUCCESS)
        {
            byte skillSlot = skillSlotsPanel.skillSlotToRemove;
            Debug.Log("Unequip Response:  - slot: " + skillSlot.ToString());
            playerService.UnequipSkill(skillSlot);
            skillSlotsPanel.UpdateSlots(playerService.ActivePlayer);
            panelMan.visiblePanel.UpdatePanel(shopList.itemData[panelMan.selectedItemIndex]);
        }
        else
        {
            popupService.DisplayError(UNEQUIP_ERROR_TEXT_OPTION);
        }
    }

    //**************************************************************************************************
    // Mine Items / Equipment of Player
    private void OnClick_EquipItem(GameObject go)
    {
        // The equip buttons on several panels all route to UseShopSelectedItem, which acts on the
        // currently selected row.
        UseShopSelectedItem();
    }

    private void OnClick_Inventory_Equip(GameObject go)
    {
        UseShopSelectedItem();
    }

    private void OnClick_MyItems_Equip(GameObject go)
    {
        UseShopSelectedItem();
    }

    private void OnClick_MyEquipment_Equip(GameObject go)
    {
        Debug.LogWarning("MyEquipment Equip button clicked.");
        UseShopSelectedItem();
    }

    private void OnClick_SellItem(GameObject go)
    {
        Debug.Log("Attempting to sell item " + go.name);

        // The cast assumes the selected row is an inventory item; the sell button is only wired on
        // the blacksmith my-equipment panel, which lists inventory items.
        var toSell = (InventoryItemSliderItem)shopList.SelectedData;

        // The sale runs only when the popup's OK option fires; the cancel slot is null.
        popupService.DisplayConfirmation(CONFIRM_SALE + toSell.GetNameToDisplay() + "?", new AcceptSaleOption(toSell, OnSellItem), null);
    }

    private void OnSellItem(ResponseResult result)
    {
        if (result == ResponseResult.SUCCESS)
        {
            // On success the sold row is removed and the selection cleared; on failure an error
            // popup is shown and the list is left as it is.
            shopList.RemoveAt(shopList.selectedIndex);
            ResetSelectedState();
        }
        else
        {
            popupService.DisplayError("Error selling item, please try again...");
        }
    }

    /// <summary>
    /// OK button for the sell confirmation; it carries the item and the result callback so the sale
    /// can start after the popup closes.
    /// </summary>
    private class AcceptSaleOption : ButtonOption
    {
        private readonly InventoryItemSliderItem item;
        private readonly PopupService popupService;
        private readonly ReceivedResponse onSellItem;

        public AcceptSaleOption(InventoryItemSliderItem item, ReceivedResponse onSellItem)
            : base(ButtonOptionType.OK)
        {
            this.item = item;
            this.popupService = DuelingBladesInjector.PopupService;
            this.onSellItem = onSellItem;
        }

        /// <summary>
        /// Closes the popup first, then asks the item to sell itself. A false return means no sale
        /// was started; for an equippable item the error names how many classes have it equipped,
        /// using "class" for 1 and "classes" otherwise, for example "2 classes".
        /// </summary>
        public override void HandleEvent()
        {
            popupService.CloseDisplayedPopup();

            if(!item.SellItem(onSellItem))
            {
                var equipableItem = item as InventoryEquippableItemSliderItem;
                if(equipableItem != null)
                {
                    var numberOfClasses = equipableItem.GetEquippedClassCount();
                    popupService.DisplayError("Can't sell item because it's currently equipped to " + numberOfClasses + " " +
                                              (numberOfClasses == 1 ? "class" : "classes"));
                }
            }
        }
    }

    /// <summary>
    /// Uses the selected inventory item if it can be used. Equippable items first record which row
    /// holds the item currently in that slot, so OnEquippedUpdate can redraw it; other items ask
    /// the handler to check afterwards whether the item left the inventory.
    /// </summary>
    private void UseShopSelectedItem()
    {
        Debug.Log(string.Format("{0} - {1}", "InnMenuNGUI::OnClick_EquipItem", "Called"), this);
        InventoryItemSliderItem selectedItem = (InventoryItemSliderItem)shopList.SelectedData;
        if (selectedItem.CanUseItem())
        {
            //check to see if this item was equipped, and if so set it's state to neutral in shopList:
            if (selectedItem.IsEquippableItem())
            {
                SetupLastEquipItemCache(selectedItem as InventoryEquippableItemSliderItem);

                selectedItem.UseItem(new ItemUpdateHandler(false, selectedItem.Item.UniqueId, this).OnUseItem);
            }
            else
            {
                selectedItem.UseItem(new ItemUpdateHandler(true, selectedItem.Item.UniqueId, this).OnUseItem);
            }
        }
        else
        {
            Debug.LogWarning("Attempted to use item via GUI call when item can't be used: " + selectedItem.GetNameToDisplay());
            popupService.DisplayError("Cannot use this item at this time.");
        }
    }

    /// <summary>
    /// Callback state for one use request: the item's unique id and whether to check that the item
    /// still exists once the server answers.
    /// </summary>
    private class ItemUpdateHandler
    {
        private readonly bool updateItem;
        private readonly InnMenuNGUI gui;
        private readonly long itemId;
        public ItemUpdateHandler(bool updateItem, long itemId, InnMenuNGUI gui)
        {
            this.updateItem = updateItem;
            this.itemId = itemId;
            this.gui = gui;
        }

        /// <summary>
        /// On ERROR, or when a checked item is no longer in the inventory, the equip cache is
        /// cleared so no stale row is redrawn; either way the visible tab is reloaded.
        /// </summary>
        internal void OnUseItem(ResponseResult responseResult)
        {
            if (responseResult == ResponseResult.ERROR)
            {
                gui.cachedOldEquippedIndex = NO_CACHED_EQUIP_ITEM;
                gui.popupService.DisplayError("Failed to equip item, please try agian.");
            }
            else if (updateItem && !gui.player.PlayerInventory.Items.ContainsKey(itemId))
            {
                gui.cachedOldEquippedIndex = NO_CACHED_EQUIP_ITEM;
            }

            gui.UpdateSelectedTab();
        }
    }

    /// <summary>
    /// Finds the position, among the equippable rows of the list, of the item currently equipped in
    /// the same slot and class. The counter starts at -1 and rises once per row until the unique id
    /// matches: with rows A, B, C and B equipped it goes 0, 1 and stops at 1. The visible tab is
    /// stored alongside it.
    /// </summary>
    private void SetupLastEquipItemCache(InventoryEquippableItemSliderItem equippableItem)
    {
        //SETUP CACHE SHIT
        IEnumerable<InventoryEquippableItemSliderItem> checkItems = shopList.itemData.OfType<InventoryEquippableItemSliderItem>();

        var old = (EquippableItem)this.player.PlayerInventory.GetEquippedItem(this.player.GetEquippedClass(), equippableItem.EquipSlot);
        cachedOldEquippedIndex = NO_CACHED_EQUIP_ITEM;
        foreach (InventoryEquippableItemSliderItem isdr in checkItems)
        {
            cachedOldEquippedIndex++;
            if (isdr.Item.UniqueId == old.UniqueId)
            {
                break;
            }
        }

        if (cachedOldEquippedIndex != NO_CACHED_EQUIP_ITEM)
        {
            this.panelIdOfCachedOldEquipped = panelMan.visiblePanel.CurrentTab;
        }
    }

    //called when remote server has returned a successful OK response
    private void UpdateDisplayedItem(IItemSlider sliderItem)
    {
        // Called after a confirmed equip: refreshes the detail panel, then force-redraws the
        // selected row so its overlay shows the new equipped state.
        panelMan.visiblePanel.UpdatePanel(sliderItem);

        GameObject itemDataGo = this.shopList.itemDataGO[this.panelMan.selectedItemIndex];
        Debug.Log("Updating selected object: " + itemDataGo.name);
        SetItemShopTextAndTexture(panelMan.selectedItemIndex, itemDataGo, true);
    }

    //**************************************************************************************************
    // Reset
    private void OnClick_Reset(GameObject go)
    {
        // Undoes previewed appearance, then puts the character back at the spawn position and
        // rotation, dropping any rotation from dragging.
        ResetCharacterGeneration();
        SetCharacterInDefaultPosition();
    }

    //**************************************************************************************************
    // Select Item and equip/preview its appearance
    protected void OnClick_SelectItem(GameObject go, bool isSelected)
    {
        // Reacts only to selection, not deselection; buyable equipment is also previewed on the
        // character.
        if (m_bEnableGUI && isSelected)
        {
            IItemSlider sliderItem = UpdateSelectItem(go);

            BuyEquipableItemSliderItem equipableItemSlider = sliderItem as BuyEquipableItemSliderItem;
            if (equipableItemSlider != null)
                UpdateCharacterAppearance(equipableItemSlider);
        }
    }

    #endregion

    //**************************************************************************************************
    // Public setter methods
    //GUIScene Interface
    #region Public Methods

    public override void Init(GamePlayer player)
    {
        // The item list and panel manager are created before the handlers are wired, since
        // handlers and fills read them. The drag camera's starting position is saved so
        // FillShopItemData can scroll back to the top on each fill.
        shopList.itemData = new List<IItemSlider>();
        this.panelMan = new PanelManager();
        skillSlotsPanel.SortSlots();
        this.shopList.dragCamStart.position = this.shopList.dragCam.transform.position;

        SetGeneralInnHandlers();
        SetHandlersItemShop();
        SetHandlersBlacksmith();
        SetHandlersStats();
        SetHandlersTrainerHall();
        SetHandlersSkillSlots();

        this.player = player;
        SetPlayerForPanels(player);
        // The rotator needs the player, so it is built after player is assigned.
        innCharacterRotator = new InnCharacterRotator(CharacterInfo.CharacterRotationCollider, player, CharacterInfo.RotationMultiplier, CharacterInfo.SpinMultiplier);
    }

    public override void OnClassChanged(PlayerClass playerClass)
    {
        // A class change while the inn is open reloads the current menu option, since ownership,
        // class requirements and equipment depend on the class.
        if (menuActive)
        {
            SetSelectedMenuOption(panelMan.menuOption);
        }
    }

    public override void OnUpdatedSkillSlotUnlock(byte skillSlotUnlock)
    {
    }

    public override void EnableExitButton(bool enable)
    {
        m_bEnableExitButton = enable;
    }

    public override void EnableMenuButtons(bool enable)
    {
        m_bEnableMenuButtons = enable;
    }

    public override void EnablePageWindow(bool enable)
    {
        m_bEnablePageWindow = enable;
    }

    public override void EnableTabMenu(bool enable)
    {
        m_bEnableTabMenu = enable;
    }

    public override void EnableFilterMenu(bool enable)
    {
        m_bEnableFilterMenu = enable;
    }

    public override void EnableGUI(bool enable)
    {
        m_bEnableGUI = enable;
    }

    /// <summary>
    /// Places and animates the character, refreshes the slot frame if it is already showing, and
    /// subscribes to equip events. Each call adds the handler once more, so calls must pair with
    /// ExitInn, which removes it.
    /// </summary>
    public override void SetSelectedTab(InnTab innTab)
    {
        panelMan.innTab = innTab;
        InitializeCharacter();

        if (skillSlotsPanel.rootPanel.active)
        {
            skillSlotsPanel.UpdateSlots(playerService.ActivePlayer);
        }

        player.PlayerInventory.OnEquippedItem += OnEquippedUpdate;
        this.menuActive = true;
    }

    private void OnEquippedUpdate(RenderItem renerItem)
    {
        // When an equip request cached the previously equipped row, that row is redrawn only if
        // its tab is still visible, and the cache is cleared either way; the selected row is then
        // refreshed too.
        if (cachedOldEquippedIndex != NO_CACHED_EQUIP_ITEM)
        {
            if (panelIdOfCachedOldEquipped == panelMan.visiblePanel.CurrentTab)
            {
                SetItemShopTextAndTexture(cachedOldEquippedIndex, this.shopList.itemDataGO[cachedOldEquippedIndex], true);
            }
            cachedOldEquippedIndex = NO_CACHED_EQUIP_ITEM;
        }

        UpdateDisplayedItem(this.shopList.SelectedData);
    }

    private void InitializeCharacter()
    {
        GameObject player = this.player.CreatureGameObject;

        SetCharacterInDefaultPosition();

        // The idle animation is crossfaded in and the animation component toggled off and on right
        // after.
        player.animation.CrossFade(DEFAULT_INN_ANIMATION);
        player.animation.enabled = false;
        player.animation.enabled = true;
        CharacterInfo.CharacterRotationCollider.gameObject.SetActiveRecursively(true);
    }

    private void SetCharacterInDefaultPosition()
    {
        player.CreatureGameObject.transform.position = CharacterInfo.InnPlayerSpawn.transform.position;
        player.CreatureGameObject.transform.rotation = CharacterInfo.InnPlayerSpawn.transform.rotation;
    }

    public override void SetSelectedMenuOption(MenuOption menuOption)
    {
        panelMan.menuOption = menuOption;

        // CRAFT opens the same trainer hall new-skills tab as SKILLS; EXIT and any unlisted option
        // change nothing beyond storing the option.
        switch (menuOption)
        {
            case MenuOption.ITEMS:
                OnClick_Item_ShopTab(gameObject);
                break;
            case MenuOption.BLACKSMITH:
                OnClick_Blacksmith_TopTab(gameObject);
                break;
            case MenuOption.CRAFT:
                //Skills and crafting UI aren't completed so defaulting to this silly way.
                OnClick_Trainer_NewSkills(gameObject);
                break;
            case MenuOption.SKILLS:
                OnClick_Trainer_NewSkills(gameObject);
                break;
            case MenuOption.INVENTORY:
                OnClick_Stats_Inventory(gameObject);
                break;
            case MenuOption.EXIT:
            default:
                break;
        }
    }

    public override void SetInventoryActionHandler(InventoryActionHandler inventoryActionHandler)
    {
        invActionHandler = inventoryActionHandler;
    }

    public override int TotalSkillSlotCount
    {
        get
        {
            return skillSlotsPanel.slots.Count;
        }
    }


    /// <summary>
    /// Each stat setter writes its label only when the full-info panel is active and the value
    /// differs from the cached one. A value sent while the panel is hidden is neither shown nor
    /// cached, so the next send while visible writes it: SetStrength(12) while hidden does nothing,
    /// and again when visible updates the label if the cache holds a different value.
    /// </summary>
    public override void SetStrength(int strength)
    {
        if (statsFullInfoPanel.rootPanel.active && cachedStats.strength != strength)
        {
            statsFullInfoPanel.lblStrength.text = strength.ToString();
            cachedStats.strength = strength;
        }
    }

    public override void SetDefense(int defense)
    {
        if (statsFullInfoPanel.rootPanel.active && cachedStats.defense != defense)
        {
            statsFullInfoPanel.lblDefense.text = defense.ToString();
            cachedStats.defense = defense;
        }
    }

    public override void SetAgility(int agility)
    {
        if (statsFullInfoPanel.rootPanel.active && cachedStats.agility != agility)
        {
            statsFullInfoPanel.lblAgility.text = agility.ToString();
            cachedStats.agility = agility;
        }
    }

    public override void SetHp(int hp)
    {
        if (statsFullInfoPanel.rootPanel.active && cachedStats.hp != hp)
        {
            statsFullInfoPanel.lblHP.text = hp.ToString();
            cachedStats.hp = hp;
        }
    }

    public override void SetWins(int wins)
    {
        if (statsFullInfoPanel.rootPanel.active && cachedStats.wins != wins)
        {
            statsFullInfoPanel.lblWins.text = wins.ToString();
            cachedStats.wins = wins;
        }
    }

    public override void SetLosses(int losses)
    {
        if (statsFullInfoPanel.rootPanel.active && cachedStats.losses != losses)
        {
            statsFullInfoPanel.lblLosses.text = losses.ToString();
            cachedStats.losses = losses;
        }
    }

    public override void SetWinsPercent(int percent)
    {
        if (statsFullInfoPanel.rootPanel.active && cachedStats.percent != percent)
        {
            // The label shows the integer with a space and percent sign, so 57 becomes "57 %".
            statsFullInfoPanel.lblWinRatio.text = percent.ToString() + " %";
            cachedStats.percent = percent;
        }
    }

    public override void SetLongestStreak(int streak)
    {
        if (statsFullInfoPanel.rootPanel.active && cachedStats.streak != streak)
        {
            statsFullInfoPanel.lblStreak.text = streak.ToString();
            cachedStats.streak = streak;
        }
    }

    public override void SetPlayerRank(long rankGlobal, int rankFriends)
    {
        if (statsFullInfoPanel.rootPanel.active)
        {
            // Both rank labels and both cached ranks are rewritten together when either rank
            // changes.
            if (cachedStats.rankGlobal != rankGlobal || cachedStats.rankFriends != rankFriends)
            {
                statsFullInfoPanel.lblRankWorld.text = rankGlobal.ToString();
                statsFullInfoPanel.lblRankFriends.text = rankFriends.ToString();
                cachedStats.rankGlobal = rankGlobal;
                cachedStats.rankFriends = rankFriends;
            }
        }
    }

    /// <summary>
    /// For each slot changed by preview, re-applies the item really equipped for the current class
    /// in that slot, then forgets all previewed slots. Each SetAppearance runs as its own
    /// coroutine, so they may finish in any frame after this returns.
    /// </summary>
    private void ResetCharacterGeneration()
    {
        Debug.Log("Skills calling this?!");
        foreach (var equipSlot in equipSlotsInPreview)
        {
            Debug.Log("Skills calling this?! Call count----");
            RenderItem renderItem = player.PlayerInventory.GetEquippedItem(player.GetEquippedClass(), equipSlot);
            StartCoroutine(player.CharacterGenerator.SetAppearance(renderItem));
        }
        equipSlotsInPreview.Clear();
    }

    #endregion

    #region Private Handlers

    //**************************************************************************************************

    private void SetGeneralInnHandlers()
    {
        // Each Set method adds click handlers to the panel buttons and the matching Destroy method
        // removes them from the same buttons; the same tab handlers are added on every panel of a
        // group so any copy of a tab button works.
        UIEventListener.Get(ResetFrame.btnReset.gameObject).onClick += OnClick_Reset;
    }

    private void DestroyGeneralInnHandlers()
    {
        UIEventListener.Get(ResetFrame.btnReset.gameObject).onClick -= OnClick_Reset;
    }

    //**************************************************************************************************
    // Item Shop 
    private void SetHandlersItemShop()
    {
        //Buy Appearance
        UIEventListener.Get(shopAppearancePanel.btnTabItems.gameObject).onClick += OnClick_Item_ShopTab;
        UIEventListener.Get(shopAppearancePanel.btnTabAppearance.gameObject).onClick += OnClick_Item_AppearanceTab;
        UIEventListener.Get(shopAppearancePanel.btnTabMyItems.gameObject).onClick += OnClick_Item_MyItemsTab;
        UIEventListener.Get(shopAppearancePanel.btnBuyGold.gameObject).onClick += OnClick_BuyWithGold;
        UIEventListener.Get(shopAppearancePanel.btnBuyDiamond.gameObject).onClick += OnClick_BuyWithDiamond;
        UIEventListener.Get(shopAppearancePanel.btnExit.gameObject).onClick += OnClick_Exit;

        //Buy Items
        UIEventListener.Get(shopItemsPanel.btnTabItems.gameObject).onClick += OnClick_Item_ShopTab;
        UIEventListener.Get(shopItemsPanel.btnTabAppearance.gameObject).onClick += OnClick_Item_AppearanceTab;
        UIEventListener.Get(shopItemsPanel.btnTabMyItems.gameObject).onClick += OnClick_Item_MyItemsTab;
        UIEventListener.Get(shopItemsPanel.btnBuyGold.gameObject).onClick += OnClick_BuyWithGold;
        UIEventListener.Get(shopItemsPanel.btnBuyDiamond.gameObject).onClick += OnClick_BuyWithDiamond;
        UIEventListener.Get(shopItemsPanel.btnExit.gameObject).onClick += OnClick_Exit;

        //Equip Items
        UIEventListener.Get(shopMyItemsPanel.btnTabItems.gameObject).onClick += OnClick_Item_ShopTab;
        UIEventListener.Get(shopMyItemsPanel.btnTabAppearance.gameObject).onClick += OnClick_Item_AppearanceTab;
        UIEventListener.Get(shopMyItemsPanel.btnTabMyItems.gameObject).onClick += OnClick_Item_MyItemsTab;
        UIEventListener.Get(shopMyItemsPanel.btnExit.gameObject).onClick += OnClick_Exit;
        UIEventListener.Get(shopMyItemsPanel.btnEquipItem.gameObject).onClick += OnClick_MyItems_Equip;
    }

    private void DestroyHandlersItemShop()
    {
        //Buy Appearance
        UIEventListener.Get(shopAppearancePanel.btnTabItems.gameObject).onClick -= OnClick_Item_ShopTab;
        UIEventListener.Get(shopAppearancePanel.btnTabAppearance.gameObject).onClick -= OnClick_Item_AppearanceTab;
        UIEventListener.Get(shopAppearancePanel.btnTabMyItems.gameObject).onClick -= OnClick_Item_MyItemsTab;
        UIEventListener.Get(shopAppearancePanel.btnBuyGold.gameObject).onClick -= OnClick_BuyWithGold;
        UIEventListener.Get(shopAppearancePanel.btnBuyDiamond.gameObject).onClick -= OnClick_BuyWithDiamond;
        UIEventListener.Get(shopAppearancePanel.btnExit.gameObject).onClick -= OnClick_Exit;

        //Buy Items
        UIEventListener.Get(shopItemsPanel.btnTabItems.gameObject).onClick -= OnClick_Item_ShopTab;
        UIEventListener.Get(shopItemsPanel.btnTabAppearance.gameObject).onClick -= OnClick_Item_AppearanceTab;
        UIEventListener.Get(shopItemsPanel.btnTabMyItems.gameObject).onClick -= OnClick_Item_MyItemsTab;
        UIEventListener.Get(shopItemsPanel.btnBuyGold.gameObject).onClick -= OnClick_BuyWithGold;
        UIEventListener.Get(shopItemsPanel.btnBuyDiamond.gameObject).onClick -= OnClick_BuyWithDiamond;
        UIEventListener.Get(shopItemsPanel.btnExit.gameObject).onClick -= OnClick_Exit;

        //Equip Items
        UIEventListener.Get(shopMyItemsPanel.btnTabItems.gameObject).onClick -= OnClick_Item_ShopTab;
        UIEventListener.Get(shopMyItemsPanel.btnTabAppearance.gameObject).onClick -= OnClick_Item_AppearanceTab;
        UIEventListener.Get(shopMyItemsPanel.btnTabMyItems.gameObject).onClick -= OnClick_Item_MyItemsTab;
        UIEventListener.Get(shopMyItemsPanel.btnExit.gameObject).onClick -= OnClick_Exit;
    }

    //**************************************************************************************************
    // Blacksmith
    private void SetHandlersBlacksmith()
    {
        //Buy Pants
        UIEventListener.Get(blacksmithPantsPanel.btnTabPants.gameObject).onClick += OnClick_Blacksmith_PantsTab;
        UIEventListener.Get(blacksmithPantsPanel.btnTabTop.gameObject).onClick += OnClick_Blacksmith_TopTab;
        UIEventListener.Get(blacksmithPantsPanel.btnTabWeapons.gameObject).onClick += OnClick_Blacksmith_WeaponsTab;
        UIEventListener.Get(blacksmithPantsPanel.btnTabMyEquip.gameObject).onClick += OnClick_Blacksmith_MyEquipment;
        UIEventListener.Get(blacksmithPantsPanel.btnBuyGold.gameObject).onClick += OnClick_BuyWithGold;
        UIEventListener.Get(blacksmithPantsPanel.btnBuyDiamond.gameObject).onClick += OnClick_BuyWithDiamond;
        UIEventListener.Get(blacksmithPantsPanel.btnExit.gameObject).onClick += OnClick_Exit;

        //Buy Top
        UIEventListener.Get(blacksmithTopPanel.btnTabPants.gameObject).onClick += OnClick_Blacksmith_PantsTab;
        UIEventListener.Get(blacksmithTopPanel.btnTabTop.gameObject).onClick += OnClick_Blacksmith_TopTab;
        UIEventListener.Get(blacksmithTopPanel.btnTabWeapons.gameObject).onClick += OnClick_Blacksmith_WeaponsTab;
        UIEventListener.Get(blacksmithTopPanel.btnTabMyEquip.gameObject).onClick += OnClick_Blacksmith_MyEquipment;
        UIEventListener.Get(blacksmithTopPanel.btnBuyGold.gameObject).onClick += OnClick_BuyWithGold;
        UIEventListener.Get(blacksmithTopPanel.btnBuyDiamond.gameObject).onClick += OnClick_BuyWithDiamond;
        UIEventListener.Get(blacksmithTopPanel.btnExit.gameObject).onClick += OnClick_Exit;

        //Buy Weapon
        UIEventListener.Get(blacksmithWeaponsPanel.btnTabPants.gameObject).onClick += OnClick_Blacksmith_PantsTab;
        UIEventListener.Get(blacksmithWeaponsPanel.btnTabTop.gameObject).onClick += OnClick_Blacksmith_TopTab;
        UIEventListener.Get(blacksmithWeaponsPanel.btnTabWeapons.gameObject).onClick += OnClick_Blacksmith_WeaponsTab;
        UIEventListener.Get(blacksmithWeaponsPanel.btnTabMyEquip.gameObject).onClick += OnClick_Blacksmith_MyEquipment;
        UIEventListener.Get(blacksmithWeaponsPanel.btnBuyGold.gameObject).onClick += OnClick_BuyWithGold;
        UIEventListener.Get(blacksmithWeaponsPanel.btnBuyDiamond.gameObject).onClick += OnClick_BuyWithDiamond;
        UIEventListener.Get(blacksmithWeaponsPanel.btnExit.gameObject).onClick += OnClick_Exit;

        //Equip My Stuff
        UIEventListener.Get(blacksmithMyEquipPanel.btnTabPants.gameObject).onClick += OnClick_Blacksmith_PantsTab;
        UIEventListener.Get(blacksmithMyEquipPanel.btnTabTop.gameObject).onClick += OnClick_Blacksmith_TopTab;
        UIEventListener.Get(blacksmithMyEquipPanel.btnTabWeapons.gameObject).onClick += OnClick_Blacksmith_WeaponsTab;
        UIEventListener.Get(blacksmithMyEquipPanel.btnTabMyEquip.gameObject).onClick += OnClick_Blacksmith_MyEquipment;
        UIEventListener.Get(blacksmithMyEquipPanel.btnEquip.gameObject).onClick += OnClick_MyEquipment_Equip;
        UIEventListener.Get(blacksmithMyEquipPanel.btnSell.gameObject).onClick += OnClick_SellItem;
        UIEventListener.Get(blacksmithMyEquipPanel.btnExit.gameObject).onClick += OnClick_Exit;
    }

    private void DestroyHandlersBlacksmith()
    {
        //Buy Pants
        UIEventListener.Get(blacksmithPantsPanel.btnTabPants.gameObject).onClick -= OnClick_Blacksmith_PantsTab;
        UIEventListener.Get(blacksmithPantsPanel.btnTabTop.gameObject).onClick -= OnClick_Blacksmith_TopTab;
        UIEventListener.Get(blacksmithPantsPanel.btnTabWeapons.gameObject).onClick -= OnClick_Blacksmith_WeaponsTab;
        UIEventListener.Get(blacksmithPantsPanel.btnTabMyEquip.gameObject).onClick -= OnClick_Blacksmith_MyEquipment;
        UIEventListener.Get(blacksmithPantsPanel.btnBuyGold.gameObject).onClick -= OnClick_BuyWithGold;
        UIEventListener.Get(blacksmithPantsPanel.btnBuyDiamond.gameObject).onClick -= OnClick_BuyWithDiamond;
        UIEventListener.Get(blacksmithPantsPanel.btnExit.gameObject).onClick -= OnClick_Exit;

        //Buy Top
        UIEventListener.Get(blacksmithTopPanel.btnTabPants.gameObject).onClick -= OnClick_Blacksmith_PantsTab;
        UIEventListener.Get(blacksmithTopPanel.btnTabTop.gameObject).onClick -= OnClick_Blacksmith_TopTab;
        UIEventListener.Get(blacksmithTopPanel.btnTabWeapons.gameObject).onClick -= OnClick_Blacksmith_WeaponsTab;
        UIEventListener.Get(blacksmithTopPanel.btnTabPants.gameObject).onClick -= OnClick_Blacksmith_PantsTab;
        UIEventListener.Get(blacksmithTopPanel.btnTabMyEquip.gameObject).onClick -= OnClick_Blacksmith_MyEquipment;
        UIEventListener.Get(blacksmithTopPanel.btnBuyGold.gameObject).onClick -= OnClick_BuyWithGold;
        UIEventListener.Get(blacksmithTopPanel.btnBuyDiamond.gameObject).onClick -= OnClick_BuyWithDiamond;
        UIEventListener.Get(blacksmithTopPanel.btnExit.gameObject).onClick -= OnClick_Exit;

        //Buy Weapon
        UIEventListener.Get(blacksmithWeaponsPanel.btnTabPants.gameObject).onClick -= OnClick_Blacksmith_PantsTab;
        UIEventListener.Get(blacksmithWeaponsPanel.btnTabTop.gameObject).onClick -= OnClick_Blacksmith_TopTab;
        UIEventListener.Get(blacksmithWeaponsPanel.btnTabWeapons.gameObject).onClick -= OnClick_Blacksmith_WeaponsTab;
        UIEventListener.Get(blacksmithWeaponsPanel.btnTabPants.gameObject).onClick -= OnClick_Blacksmith_PantsTab;
        UIEventListener.Get(blacksmithWeaponsPanel.btnTabMyEquip.gameObject).onClick -= OnClick_Blacksmith_MyEquipment;
        UIEventListener.Get(blacksmithWeaponsPanel.btnBuyGold.gameObject).onClick -= OnClick_BuyWithGold;
        UIEventListener.Get(blacksmithWeaponsPanel.btnBuyDiamond.gameObject).onClick -= OnClick_BuyWithDiamond;
        UIEventListener.Get(blacksmithWeaponsPanel.btnExit.gameObject).onClick -= OnClick_Exit;

        //Equip My Stuff
        UIEventListener.Get(blacksmithMyEquipPanel.btnTabPants.gameObject).onClick -= OnClick_Blacksmith_PantsTab;
        UIEventListener.Get(blacksmithMyEquipPanel.btnTabTop.gameObject).onClick -= OnClick_Blacksmith_TopTab;
        UIEventListener.Get(blacksmithMyEquipPanel.btnTabWeapons.gameObject).onClick -= OnClick_Blacksmith_WeaponsTab;
        UIEventListener.Get(blacksmithMyEquipPanel.btnTabMyEquip.gameObject).onClick -= OnClick_Blacksmith_MyEquipment;
        UIEventListener.Get(blacksmithMyEquipPanel.btnEquip.gameObject).onClick -= OnClick_MyEquipment_Equip;
        UIEventListener.Get(blacksmithMyEquipPanel.btnExit.gameObject).onClick -= OnClick_Exit;
    }

    //**************************************************************************************************
    // Player Stats
    private void SetHandlersStats()
    {
        UIEventListener.Get(statsFullInfoPanel.btnTabStats.gameObject).onClick += OnClick_Stats_FullInfo;
        UIEventListener.Get(statsFullInfoPanel.btnTabInventory.gameObject).onClick += OnClick_Stats_Inventory;
        UIEventListener.Get(statsFullInfoPanel.btnExit.gameObject).onClick += OnClick_Exit;

        UIEventListener.Get(statsInventoryPanel.btnTabStats.gameObject).onClick += OnClick_Stats_FullInfo;
        UIEventListener.Get(statsInventoryPanel.btnTabInventory.gameObject).onClick += OnClick_Stats_Inventory;
        UIEventListener.Get(statsInventoryPanel.btnExit.gameObject).onClick += OnClick_Exit;
        UIEventListener.Get(statsInventoryPanel.btnEquipSkill.gameObject).onClick += OnClick_EquipItem;
    }

    private void DestroyHandlersStats()
    {
        UIEventListener.Get(statsFullInfoPanel.btnTabStats.gameObject).onClick -= OnClick_Stats_FullInfo;
        UIEventListener.Get(statsFullInfoPanel.btnTabInventory.gameObject).onClick -= OnClick_Stats_Inventory;
        UIEventListener.Get(statsFullInfoPanel.btnExit.gameObject).onClick -= OnClick_Exit;

        UIEventListener.Get(statsInventoryPanel.btnTabStats.gameObject).onClick -= OnClick_Stats_FullInfo;
        UIEventListener.Get(statsInventoryPanel.btnTabInventory.gameObject).onClick -= OnClick_Stats_Inventory;
        UIEventListener.Get(statsInventoryPanel.btnExit.gameObject).onClick -= OnClick_Exit;
        UIEventListener.Get(statsInventoryPanel.btnEquipSkill.gameObject).onClick -= OnClick_EquipItem;
    }

    //**************************************************************************************************
    // Trainer Hall
    private void SetHandlersTrainerHall()
    {
        UIEventListener.Get(trainerHallNewSkills.btnTabNewSkills.gameObject).onClick += OnClick_Trainer_NewSkills;
        UIEventListener.Get(trainerHallNewSkills.btnTabMySkills.gameObject).onClick += OnClick_Trainer_MySkills;
        UIEventListener.Get(trainerHallNewSkills.btnBuyGold.gameObject).onClick += OnClick_BuyWithGold;
        UIEventListener.Get(trainerHallNewSkills.btnBuyDiamond.gameObject).onClick += OnClick_BuyWithDiamond;
        UIEventListener.Get(trainerHallNewSkills.btnExit.gameObject).onClick += OnClick_Exit;

        UIEventListener.Get(trainerHallMySKills.btnTabNewSkills.gameObject).onClick += OnClick_Trainer_NewSkills;
        UIEventListener.Get(trainerHallMySKills.btnTabMySkills.gameObject).onClick += OnClick_Trainer_MySkills;
        UIEventListener.Get(trainerHallMySKills.btnExit.gameObject).onClick += OnClick_Exit;
        UIEventListener.Get(trainerHallMySKills.btnEquipSkill.gameObject).onClick += OnClick_EquipSkill;
    }

    private void DestroyHandlersTrainerHall()
    {
        UIEventListener.Get(trainerHallNewSkills.btnTabNewSkills.gameObject).onClick -= OnClick_Trainer_NewSkills;
        UIEventListener.Get(trainerHallNewSkills.btnTabMySkills.gameObject).onClick -= OnClick_Trainer_MySkills;
        UIEventListener.Get(trainerHallNewSkills.btnBuyGold.gameObject).onClick -= OnClick_BuyWithGold;
        UIEventListener.Get(trainerHallNewSkills.btnBuyDiamond.gameObject).onClick -= OnClick_BuyWithDiamond;
        UIEventListener.Get(trainerHallNewSkills.btnExit.gameObject).onClick -= OnClick_Exit;

        UIEventListener.Get(trainerHallMySKills.btnTabNewSkills.gameObject).onClick -= OnClick_Trainer_NewSkills;
        UIEventListener.Get(trainerHallMySKills.btnTabMySkills.gameObject).onClick -= OnClick_Trainer_MySkills;
        UIEventListener.Get(trainerHallMySKills.btnExit.gameObject).onClick -= OnClick_Exit;
        UIEventListener.Get(trainerHallMySKills.btnEquipSkill.gameObject).onClick -= OnClick_EquipSkill;
    }

    //**************************************************************************************************
    // Skillslot Settings
    private void SetHandlersSkillSlots()
    {
        // Every slot object gets the same handler; OnClick_SkillSlot tells slots apart by the
        // number at the end of their name.
        UIEventListener.Get(skillSlotsPanel.btnUnlockSlot.gameObject).onClick += OnClick_BuySkillSlot;

        foreach (GameObject goSkillSlot in skillSlotsPanel.slots)
            UIEventListener.Get(goSkillSlot).onClick += OnClick_SkillSlot;
    }

    private void DestroyHandlersSkillSlots()
    {
        UIEventListener.Get(skillSlotsPanel.btnUnlockSlot.gameObject).onClick -= OnClick_BuySkillSlot;

        foreach (GameObject goSkillSlot in skillSlotsPanel.slots)
            UIEventListener.Get(goSkillSlot).onClick -= OnClick_SkillSlot;
    }
    #endregion

    #region Other Handlers and Utility methods

    /// <summary>
    /// Makes a row the selection: hides the placeholder and activates the detail panel on first
    /// selection, reads the row index from the number after the last underscore in its name
    /// (ItemElement_7 gives 7), moves the highlight onto the row, and fills the detail panel from
    /// that index's data.
    /// </summary>
    private IItemSlider UpdateSelectItem(GameObject go)
    {
        if (DefaultUnselectedTabMessage.active)
        {
            DefaultUnselectedTabMessage.SetActiveRecursively(false);
            panelMan.visiblePanel.SetPanelActiveState(true);
        }

        InventoryOptionSelected();

        panelMan.selectedItemIndex = int.Parse(go.name.Substring(go.name.LastIndexOf("_") + 1));
        shopList.selectedIndex = panelMan.selectedItemIndex;

        if (!shopList.selectedImage.gameObject.active)
        {
            shopList.selectedImage.gameObject.active = true;
        }
        shopList.selectedImage.transform.position = go.transform.position;
        IItemSlider sliderItem = null;
        Debug.Log("selected item : " + panelMan.selectedItemIndex);
        sliderItem = this.shopList.itemData[panelMan.selectedItemIndex];

        panelMan.visiblePanel.UpdatePanel(sliderItem);

        return sliderItem;
    }

    /// <summary>
    /// Clears the visible selection: detail panel off, highlight hidden, placeholder message shown.
    /// The indices in panelMan and shopList are left unchanged.
    /// </summary>
    private void ResetSelectedState()
    {
        panelMan.visiblePanel.SetPanelActiveState(false);
        shopList.selectedImage.gameObject.active = false;
        DefaultUnselectedTabMessage.SetActiveRecursively(true);
    }
    /// <summary>
    /// Tracks which slots show a preview: an owned item already previewed drops its slot from the
    /// list, while any item whose slot is not yet listed adds it. An unowned item in an already
    /// listed slot leaves the list unchanged; the appearance is applied in every case.
    /// </summary>
    private void UpdateCharacterAppearance( BuyEquipableItemSliderItem equipableItemSlider )
    {
        EmulatedEquipableItem emulatedEquipable = equipableItemSlider.GetEmulatedEquipableItem();

        bool inPreview = equipSlotsInPreview.Contains(emulatedEquipable.EquipSlot);

        if (equipableItemSlider.AlreadyOwnsItem() && inPreview)
        {
            equipSlotsInPreview.Remove(emulatedEquipable.EquipSlot);
        }
        else if (!inPreview)
        {
            equipSlotsInPreview.Add(emulatedEquipable.EquipSlot);
        }

        StartCoroutine(playerService.ActivePlayer.CharacterGenerator.SetAppearance(emulatedEquipable));
    }

    private void UpdateCharacterAppearance(EquippableItem equippableItem)
    {
        // Toggles the slot in the preview list, removing it if listed and adding it if not, then
        // applies the item's appearance.
        bool inPreview = equipSlotsInPreview.Contains(equippableItem.EquipSlot);
        if (inPreview)
            equipSlotsInPreview.Remove(equippableItem.EquipSlot);
        else if (!inPreview)
            equipSlotsInPreview.Add(equippableItem.EquipSlot);
        StartCoroutine(playerService.ActivePlayer.CharacterGenerator.SetAppearance(equippableItem));
    }

    /// <summary>
    /// Only the blacksmith and stats inventory panels receive the player here.
    /// </summary>
    private void SetPlayerForPanels(GamePlayer player)
    {
        blacksmithPantsPanel.player = player;
        blacksmithTopPanel.player = player;
        blacksmithWeaponsPanel.player = player;
        blacksmithMyEquipPanel.player = player;
        statsInventoryPanel.player = player;
    }

    /// <summary>
    /// Reloads the list for the visible panel and tab, reusing pooled row objects and creating more
    /// only when needed. Every fourth row it asks the grid to reposition and yields a frame. With
    /// 10 items and 6 pooled rows, rows 0 to 5 are reused and 6 to 9 created; with 3 items, rows 3
    /// to 5 are hidden.
    /// </summary>
    private IEnumerator FillShopItemData(GameObject itemPrefab, params MenuOptionFilter[] filters)
    {
        int numDataProvided = 0;
        int numDataViewed = 0;

        if (sliderItemFactoryLogic != null)
        {
            ResetSelectedState();

            // Runs after ResetSelectedState so the old selection is cleared before the data under
            // it changes.
            GetItemData(panelMan.visiblePanel.GetType(), filters);

            this.shopList.dragCam.transform.position = this.shopList.dragCamStart.position;

            numDataProvided = shopList.itemData.Count;
            numDataViewed = shopList.itemDataGO.Count;

            int counter = 0;
            while (counter < numDataProvided)
            {
                if (counter % 4 == 0)
                {
                    shopList.scrollingGrid.repositionNow = true;
                    yield return 0;
                }

                GameObject guiObj = null;
                if (counter >= numDataViewed)
                {
                    guiObj = InstantiateItemShopElement(itemPrefab, counter);

                    // Re-read after each instantiation so later iterations see the grown pool.
                    numDataViewed = shopList.itemDataGO.Count;
                }
                else
                {
                    guiObj = shopList.itemDataGO[counter];

                    guiObj.SetActiveRecursively(true);
                }

                SetItemShopTextAndTexture(counter, guiObj);

                counter++;
            }

            while (counter < numDataViewed)
            {
                shopList.itemDataGO[counter].SetActiveRecursively(false);
                counter++;
            }
        }

        // Runs even when the factory is null, so the grid is repositioned and the selection
        // cleared in every case.
        shopList.scrollingGrid.repositionNow = true;
        ResetSelectedState();
    }

    /// <summary>
    /// Replaces the list contents with data for the given panel type and visible tab: owned items
    /// on blacksmith tab 3 and item shop tab 2, shop stock on the other tabs, buyable skills on
    /// trainer tab 0 and owned skills otherwise. The stats inventory tab queries the factory once
    /// per MenuOptionFilter value and appends each result.
    /// </summary>
    private void GetItemData(Type shopPanelType, params MenuOptionFilter[] filter)
    {
        shopList.itemData.Clear();
        //** Need to grab skill data if necessary
        if (shopPanelType == typeof(BlacksmithShopPanel))
        {
            //**check to see if we are trying to equip item
            if (panelMan.visiblePanel.CurrentTab == 3) //Manual setting for blacksmith equipment bla
            {
                foreach (InventoryItemSliderItem inv in sliderItemFactoryLogic.GetInventoryItems(filter))
                {
                    this.shopList.itemData.Add(inv);
                }
            }
            else
            {
                foreach (BuyItemSliderItem buy in this.sliderItemFactoryLogic.GetBlacksmithItems(filter))
                {
                    this.shopList.itemData.Add(buy);
                }
            }
        }
        else if (shopPanelType == typeof(ItemShopPanel))
        {
            //**check to see if we are trying to equip item
            if (panelMan.visiblePanel.CurrentTab == 2)
            {
                foreach (InventoryItemSliderItem inv in sliderItemFactoryLogic.GetInventoryItems(filter))
                {
                    this.shopList.itemData.Add(inv);
                }
            }
            else
            {
                foreach (BuyItemSliderItem buy in this.sliderItemFactoryLogic.GetItemShopItems(filter))
                {
                    this.shopList.itemData.Add(buy);
                }
            }
        }
        else if (shopPanelType == typeof(TrainerHallPanel))
        {
            //**check to see if we are trying to equip item
            if (panelMan.visiblePanel.CurrentTab == 0)
            {
                List<BuySkillSliderItem> buySkillItems = sliderItemFactoryLogic.GetBuySkillSliderItems();
                foreach (BuySkillSliderItem buy in buySkillItems)
                {
                    this.shopList.itemData.Add(buy);
                }
            }
            else
            {
                List<InventorySkillSliderItem> buySkillItems = sliderItemFactoryLogic.GetInventorySkillItems();
                foreach (InventorySkillSliderItem buy in buySkillItems)
                {
                    this.shopList.itemData.Add(buy);
                }
            }
        }
        else if (shopPanelType == typeof(StatsInventoryPanel))
        {
            //populate with all inventory items probably.
            if (panelMan.visiblePanel.CurrentTab == 1)
            {
                Array filterItems = Enum.GetValues(typeof(MenuOptionFilter));
                foreach (MenuOptionFilter filterItem in filterItems)
                {
                    foreach (InventoryItemSliderItem inv in sliderItemFactoryLogic.GetInventoryItems(new MenuOptionFilter[] { filterItem }))
                    {
                        this.shopList.itemData.Add(inv);
                    }
                }
            }
        }

        // The first element decides the comparison for the whole list: class ordering if it is an
        // IClassedItem, else price ordering if it is an IPricedItem, else the list keeps factory
        // order. An empty list is not sorted.
        if (shopList.itemData.Count > 0)
        {
            //Special case because classed item is special :]
            IClassedItem itemChecker = shopList.itemData[0] as IClassedItem;
            if (itemChecker != null)
            {
                this.shopList.itemData.Sort(delegate(IItemSlider a, IItemSlider b)
                {
                    var aClassed = a as IClassedItem;
                    var bClassed = b as IClassedItem;
                    return aClassed.CompareTo(bClassed);
                });
            }
            else
            {
                IPricedItem pricedChecker = shopList.itemData[0] as IPricedItem;
                if (pricedChecker != null)
                {
                    this.shopList.itemData.Sort(delegate(IItemSlider a, IItemSlider b)
                    {
                        var aClassed = a as IPricedItem;
                        var bClassed = b as IPricedItem;
                        return aClassed.CompareTo(bClassed);
                    });
                }
            }
        }
    }

    /// <summary>
    /// Orders buyable skills: skills of the equipped class first, then skills of classes in its
    /// tree, then the rest, with ties ordered by skill name. For example, with the equipped class
    /// A, a skill of A comes before a skill of another class in A's tree, which comes before one
    /// outside it.
    /// </summary>
    public int SortBuyableSkills(BuySkillSliderItem itemA, BuySkillSliderItem itemB)
    {
        // Equal names compare as 0 here, before any class test.
        if (itemA.GetSkillName() == itemB.GetSkillName())
        {
            return itemA.GetSkillName().CompareTo(itemB.GetSkillName());
        }
        PlayerClass classA = itemA.GetSkill().PlayerClass;
        PlayerClass classB = itemB.GetSkill().PlayerClass;

        if (classA == player.GetEquippedClass() && classB != player.GetEquippedClass())
        {
            return EARLIER_IN_LIST;
        }
        else if (classA != player.GetEquippedClass() && classB == player.GetEquippedClass())
        {
            return LATER_IN_LIST;
        }
        else if (classA == player.GetEquippedClass() && classB == player.GetEquippedClass())
        {
            return itemA.GetSkillName().CompareTo(itemB.GetSkillName());
        }
        else if (classA != player.GetEquippedClass() && classB != player.GetEquippedClass())
        {
            if (PlayerClassUtil.IsClassInTree(player.GetEquippedClass(), classA) && PlayerClassUtil.IsClassInTree(player.GetEquippedClass(), classB))
            {
                return itemA.GetSkillName().CompareTo(itemB.GetSkillName());
            }
            else if (PlayerClassUtil.IsClassInTree(player.GetEquippedClass(), classA) && !PlayerClassUtil.IsClassInTree(player.GetEquippedClass(), classB))
            {
                return EARLIER_IN_LIST;
            }
            else if (!PlayerClassUtil.IsClassInTree(player.GetEquippedClass(), classA) && PlayerClassUtil.IsClassInTree(player.GetEquippedClass(), classB))
            {
                return LATER_IN_LIST;
            }
            else
            {
                if (!PlayerClassUtil.IsClassInTree(player.GetEquippedClass(), classA) && !PlayerClassUtil.IsClassInTree(player.GetEquippedClass(), classB))
                {
                    return itemA.GetSkillName().CompareTo(itemB.GetSkillName());
                }
            }
        }
        // Reached only if none of the class cases returned; compares display names.
        return itemA.GetNameToDisplay().CompareTo(itemB.GetNameToDisplay());
    }

    /// <summary>
    /// Draws one row from itemData[index]: icon atlas and sprite, name label, then the overlay that
    /// marks rows that cannot be bought or used. The forceRefresh flag is not read in the body.
    /// </summary>
    private void SetItemShopTextAndTexture(int index, GameObject guiObj, bool forceRefresh = false)
    {
        UISprite texture = guiObj.transform.FindChild("Texture_Icon").GetComponent<UISprite>();
        UILabel label = guiObj.GetComponentInChildren<UILabel>();

        //need a new shader per sprite to take off grayscale shader if affected!
        texture.material = (Material)UnityEngine.Object.Instantiate(texture.material);

        IItemSlider sliderItem = shopList.itemData[index];
        texture.atlas = GetAtlasForItem(sliderItem);
        NGuiUtil.UpdateSpriteImage(texture, sliderItem.GetIconName());

        label.text = shopList.itemData[index].GetNameToDisplay();

        guiObj.SetActiveRecursively(true);

        ItemShopOverlay disabledOverlay = guiObj.GetComponentInChildren<ItemShopOverlay>();
        if (disabledOverlay != null)
        {
            ItemDraggableScript drager = disabledOverlay.GetComponentInChildren<ItemDraggableScript>();

            // Rows without a drag script under the overlay get one on the overlay's sliced sprite,
            // sharing the row's camera, so dragging still scrolls while the overlay covers the
            // row.
            if (drager == null)
            {
                drager = disabledOverlay.gameObject.GetComponentInChildren<UISlicedSprite>().gameObject.AddComponent<ItemDraggableScript>();
                drager.draggableCamera = guiObj.GetComponent<ItemDraggableScript>().draggableCamera;
            }

            // Hidden first; each check below may show it with a caption. The checks are separate
            // ifs, so when an item matches more than one type the last matching check sets the
            // text.
            disabledOverlay.gameObject.SetActiveRecursively(false);

            BuyItemSliderItem itemChecker = shopList.itemData[index] as BuyItemSliderItem;
            if (itemChecker != null)
            {
                if (itemChecker.AlreadyOwnsItem())
                {
                    disabledOverlay.gameObject.SetActiveRecursively(true);
                    disabledOverlay.Text = ALREADY_OWNED;
                }
                else
                {
                    EquipableItemTemplate itemTemplateChecker = itemChecker.GetItemTemplate() as EquipableItemTemplate;
                    if (itemTemplateChecker != null && !player.PlayerCommonData.OwnedClasses.Contains(itemTemplateChecker.PlayerClass))
                    {
                        disabledOverlay.gameObject.SetActiveRecursively(true);
                        disabledOverlay.Text = REQUIRES_CLASS + itemTemplateChecker.PlayerClass.ToString();
                    }
                }
            }

            BuySkillSliderItem skillSliderChecker = shopList.itemData[index] as BuySkillSliderItem;
            if (skillSliderChecker != null)
            {
                // Skill requirements are checked in order class, level, cost, and only the first
                // unmet one is shown.
                if (!skillSliderChecker.MeetsClassRequirement())
                {
                    disabledOverlay.gameObject.SetActiveRecursively(true);
                    disabledOverlay.Text = REQUIRES_CLASS + skillSliderChecker.GetClass();
                }
                else if (!skillSliderChecker.MeetsLevelRequirement())
                {
                    disabledOverlay.gameObject.SetActiveRecursively(true);
                    disabledOverlay.Text = LEVEL_TOO_LOW;
                }
                else if (!skillSliderChecker.MeetsCostRequirement())
                {
                    disabledOverlay.gameObject.SetActiveRecursively(true);
                    disabledOverlay.Text = NOT_ENOUGH_GOLD;
                }
            }

            InventorySkillSliderItem inventorySkillSliderChecker = shopList.itemData[index] as InventorySkillSliderItem;
            // Owned skills are marked when the skill's class is not in the tree of the equipped
            // class.
            if (inventorySkillSliderChecker != null && !PlayerClassUtil.IsClassInTree(inventorySkillSliderChecker.GetClass(), player.GetEquippedClass()))
            {
                disabledOverlay.gameObject.SetActiveRecursively(true);
                disabledOverlay.Text = REQUIRES_CLASS + inventorySkillSliderChecker.GetClass();
            }

            InventoryItemSliderItem inventoryChecker = shopList.itemData[index] as InventoryItemSliderItem;
            if (inventoryChecker != null)
            {
                // An equipped item shows "Already Equipped"; an unusable equippable item shows its
                // class requirement; any other unusable item shows "Already Used".
                if (inventoryChecker.IsItemEquipped())
                {
                    disabledOverlay.gameObject.SetActiveRecursively(true);
                    disabledOverlay.Text = ALREADY_EQUIPPED;
                }
                else if (!inventoryChecker.CanUseItem())
                {
                    if (inventoryChecker.IsEquippableItem())
                    {
                        disabledOverlay.gameObject.SetActiveRecursively(true);
                        disabledOverlay.Text = REQUIRES_CLASS + inventoryChecker.GetClass();
                    }
                    else
                    {
                        disabledOverlay.gameObject.SetActiveRecursively(true);
                        disabledOverlay.Text = ALREADY_USED;
                    }
                }
            }
        }
        // Refreshes the row's panel after the sprite, label and overlay changes.
        guiObj.GetComponent<UIPanel>().Refresh();
    }

    private UIAtlas GetAtlasForItem(IItemSlider itemSlider)
    {
        UIAtlas atlas = null;

        // The first matching type wins, so skill and equippable types are tested before the
        // general inventory and buy types; a type matching none of them logs an error and returns
        // null.
        if (itemSlider is BuySkillSliderItem || itemSlider is InventorySkillSliderItem)
        {
            atlas = AtlasSkillIconsItems;
        }
        else if (itemSlider is InventoryEquippableItemSliderItem)
        {
            atlas = GetEquippableAtlas(((InventoryEquippableItemSliderItem)itemSlider).EquipSlot);
        }
        else if (itemSlider is BuyEquipableItemSliderItem)
        {
            atlas = GetEquippableAtlas(((BuyEquipableItemSliderItem)itemSlider).GetEmulatedEquipableItem().EquipSlot);
        }
        else if (itemSlider is InventoryItemSliderItem || itemSlider is BuyItemSliderItem)
        {
            atlas = AtlasShopItems;
        }
        else
        {
            Debug.LogError("Unsupported item slider type /w no supporting atlas! For item: " + itemSlider.GetNameToDisplay());
        }

        return atlas;
    }

    private UIAtlas GetEquippableAtlas(EquipSlot equipSlot)
    {
        UIAtlas atlas;

        // Weapons share one atlas; other equipment uses the male or female atlas by the player's
        // gender.
        if (equipSlot == EquipSlot.WEAPON)
        {
            atlas = AtlasInventoryWeapons;
        }
        else
        {
            atlas = player.PlayerCommonData.Gender == Gender.MALE ? AtlasInventoryMale : AtlasInventoryFemale;
        }
        return atlas;
    }

    private GameObject InstantiateItemShopElement(GameObject itemPrefab, int counter)
    {
        GameObject item = NGUITools.AddChild(shopList.scrollingGrid.gameObject, itemPrefab);
        // New rows start far off-screen so they are not drawn at a wrong spot before the grid
        // repositions them.
        item.transform.position = new Vector3(100000, 100000, item.transform.position.z);

        // The name's numeric suffix is the row's index into itemData; UpdateSelectItem parses it
        // back.
        item.name = string.Format("ItemElement_{0}", counter);
        item.GetComponent<UIDragCamera>().draggableCamera = shopList.dragCam;
        item.GetComponent<ItemDraggableScript>().onSelect += OnClick_SelectItem;
        shopList.itemDataGO.Add(item);

        RemovePlaymakerHandler(item);

        return item;
    }

    /// <summary>
    /// New rows carry a PlayMaker state machine used by tutorials. It is kept on skill-tab rows and
    /// blacksmith rows until the matching tutorial is completed, and removed at once everywhere
    /// else.
    /// </summary>
    private void RemovePlaymakerHandler(GameObject menuItem)
    {
        if (panelMan.innTab == InnTab.SKILLS)
        {
            DestroyIfCompletedTutorial(Setting.BUY_SKILL_TUTORIAL, menuItem);
        }
        else if (panelMan.menuOption == MenuOption.BLACKSMITH)
        {
            DestroyIfCompletedTutorial(Setting.BUY_WEAPON_TUTORIAL, menuItem);
        }
        else
        {
            Destroy(menuItem.GetComponent<PlayMakerFSM>());
        }
    }

    private void DestroyIfCompletedTutorial(Setting setting, GameObject menuItem)
    {
        // The setting is read as a TutorialCompletedState; any value other than COMPLETED keeps
        // the state machine on the row.
        TutorialCompletedState completedSkillTutState = (TutorialCompletedState)settingsService.getSetting(typeof(TutorialCompletedState), setting);
        if (completedSkillTutState == TutorialCompletedState.COMPLETED)
        {
            Destroy(menuItem.GetComponent<PlayMakerFSM>());
        }
    }

    /// <summary>
    /// The slot frame and the reset button are shown opposite to each other, and toggled only when
    /// the frame's state actually changes. Whenever the frame should show and a player is set, its
    /// slots are refreshed, even if it was already visible.
    /// </summary>
    public void SkillSlotsFrameEnabled(bool bShow)
    {
        if (skillSlotsPanel.rootPanel.active != bShow)
        {
            skillSlotsPanel.rootPanel.SetActiveRecursively(bShow);
            ResetFrame.btnReset.gameObject.SetActiveRecursively(!bShow);
        }

        if (bShow && player != null)
        {
            skillSlotsPanel.UpdateSlots(playerService.ActivePlayer);
        }
    }

    #endregion
}
