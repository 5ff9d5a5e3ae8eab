/*
 * Holds the serializable widget groups for the inn screens and the logic that fills them from the
 * selected slider item. The ShopPanel subclasses share a two-step contract. SetPanelActiveState
 * shows or hides the panel's widgets as a group. UpdatePanel is then called with the chosen
 * IItemSlider to fill labels and decide which buy, equip or sell buttons stay visible for that
 * item. PanelManager swaps whole panels through their rootPanel, and ShopList keeps a scrolling
 * list's data and GameObjects in step by index. SkillSlotsFrame paints slot icons from the
 * player's equipped skills, and InnNGUIUtil supplies the shared sort, text and tint helpers.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Inn.SliderItems;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Skills;
using UnityEngine;

#endregion

namespace CalvoTra.DuelingBlades.Inn.gui.Helpers
{
    [Serializable]
    public class ResetFrame
    {
        public UIButton btnReset;
    }

    [Serializable]
    public class CharacterInfo
    {
        public GameObject InnPlayerSpawn;
        public BoxCollider CharacterRotationCollider;
        public float RotationMultiplier = 0.4f;
        public float SpinMultiplier = 0.1f;
    }

    /// <summary>
    /// Backs a scrolling shop list with two parallel lists, itemData and itemDataGO, where entry i
    /// of one belongs to entry i of the other. Every add or remove must change both at the same
    /// index, or the lookups below pair an item with the wrong GameObject.
    /// </summary>
    [Serializable]
    public class ShopList
    {
        public UIPanel scrollingPanel;
        public UIGrid scrollingGrid;
        [HideInInspector] public List<IItemSlider> itemData;
        [HideInInspector] public List<GameObject> itemDataGO;
        public Dictionary<GameObject, IItemSlider> data;
        public int selectedIndex;
        public GameObject itemPrefab; // prefab to create when loading
        public UIDraggableCamera dragCam;
        public Transform dragCamStart;
        public UISprite selectedImage;

        /// <summary>
        /// Throws if selectedIndex is outside itemData, for example on an empty list, so a valid
        /// index must be set before reading this.
        /// </summary>
        public IItemSlider SelectedData
        {
            get { return itemData[selectedIndex]; }
        }

        /// <summary>
        /// Picks the list to read by exact type: typeof(IItemSlider) reads itemData[index] and
        /// typeof(GameObject) reads itemDataGO[index]. Any other type, even a subtype of either,
        /// returns null.
        /// </summary>
        public object this[int index, Type type]
        {
            get
            {
                if (type == typeof (IItemSlider))
                    return itemData[index];
                if (type == typeof (GameObject))
                    return itemDataGO[index];
                return null;
            }
        }

        /// <summary>
        /// Tints each row by the exact runtime type of its data. BuyItemSliderItem rows are
        /// darkened and BuySkillSliderItem rows are reset to white. Rows of any other type,
        /// including subclasses of these two, keep their current tint.
        /// </summary>
        public void UpdateVisibleItems()
        {
            for (int i = 0; i < itemData.Count; i++)
            {
                Type type = itemData[i].GetType();
                if (type == typeof (BuyItemSliderItem))
                {
                    InnNGUIUtil.DarkenShopListItem(this[i, typeof (GameObject)] as GameObject);
                }
                else if (type == typeof (BuySkillSliderItem))
                {
                    InnNGUIUtil.RemoveDarknessOnShopListItem(this[i, typeof (GameObject)] as GameObject);
                }
            }
        }

        public void RemoveAt(int index)
        {
            // The GameObject is taken before the list entry goes so it can still be destroyed
            // afterwards.
            GameObject removeMe = itemDataGO[index];
            itemDataGO.RemoveAt(index);
            itemData.RemoveAt(index);
            // Unity destroys the object at the end of the frame, and repositionNow makes the grid
            // close the gap on its next update.
            GameObject.Destroy(removeMe);
            scrollingGrid.repositionNow = true;
            // Each row after the removed one moves down one index, so its name suffix is
            // renumbered to match: removing index 2 turns the row named with _3 into _2, _4 into
            // _3, and so on. Replace swaps every occurrence of the old suffix text in the name.
            for (int i = index; i < itemDataGO.Count; i++)
            {
                GameObject go = itemDataGO[i];
                go.name = go.name.Replace("_" + (i + 1), "_" + i);
            }
        }

        private void UpdateBuySliderItem(int i, BuyItemSliderItem buyItemSliderItem)
        {
        }

        private void UpdateBuySkillSliderItem(int i, BuySkillSliderItem buySkillSliderItem)
        {
        }
    }

    /// <summary>
    /// Shop panel for equipment bought with gold or diamonds, or equipped and sold from the
    /// player's own equipment; player is passed on for the boost text.
    /// </summary>
    [Serializable]
    public class BlacksmithShopPanel : ShopPanel
    {
        public UIButton btnBuyDiamond;
        public UILabel lblBuyDiamond;

        public UIButton btnBuyGold;
        public UILabel lblBuyGold;

        public UIButton btnTabTop;
        public UIButton btnTabPants;
        public UIButton btnTabWeapons;
        public UIButton btnTabMyEquip;

        public UILabel lblItemBoosts;
        public UILabel lblItemClass;

        public UIButton btnEquip;

        public UIButton btnSell;
        public UILabel lblBtnSell;

        public GameObject itemPrefabForShopList; // prefab to create when loading

        public GamePlayer player;

        /// <summary>
        /// Turns the buy buttons and info labels on or off with the panel, but always switches
        /// Equip and Sell off, even when active is true. Those two only reappear once UpdatePanel
        /// sees an inventory item. The buy buttons are optional and null-checked, while
        /// lblItemBoosts and lblItemClass must be assigned.
        /// </summary>
        public override void SetPanelActiveState(bool active)
        {
            base.SetPanelActiveState(active);
            if (btnBuyDiamond != null)
            {
                btnBuyDiamond.gameObject.SetActiveRecursively(active);
            }
            if (btnBuyGold != null)
            {
                btnBuyGold.gameObject.SetActiveRecursively(active);
            }
            lblItemBoosts.gameObject.SetActiveRecursively(active);

            if (btnEquip != null)
            {
                btnEquip.gameObject.SetActiveRecursively(false);
            }
            if (btnSell != null)
            {
                btnSell.gameObject.SetActiveRecursively(false);
            }
            lblItemClass.gameObject.SetActiveRecursively(active);
        }

        public override void UpdatePanel(IItemSlider sliderItem)
        {
            base.UpdatePanel(sliderItem);

            BuyItemSliderItem buyItem = sliderItem as BuyItemSliderItem;
            if (buyItem != null)
            {
                EquipableItemTemplate itemTemplate = buyItem.GetItemTemplate() as EquipableItemTemplate;
                if (btnBuyGold != null)
                {
                    // Each currency button is decided on its own. It shows only if that price is
                    // above zero, the item isn't owned yet and the player meets its usability
                    // requirements. A gold price of 500 with a diamond price of 0 shows only the
                    // gold button, labelled 500.
                    if (buyItem.GetGoldPrice() > 0 && !buyItem.AlreadyOwnsItem() && buyItem.MeetsUsabilityRequirements())
                    {
                        btnBuyGold.gameObject.SetActiveRecursively(true);
                        lblBuyGold.text = buyItem.GetGoldPrice().ToString();
                    }
                    else
                    {
                        btnBuyGold.gameObject.SetActiveRecursively(false);
                    }
                }
                if (btnBuyDiamond != null)
                {
                    if (buyItem.GetDiamondsPrice() > 0 && !buyItem.AlreadyOwnsItem() && buyItem.MeetsUsabilityRequirements())
                    {
                        btnBuyDiamond.gameObject.SetActiveRecursively(true);
                        lblBuyDiamond.text = buyItem.GetDiamondsPrice().ToString();
                    }
                    else
                    {
                        btnBuyDiamond.gameObject.SetActiveRecursively(false);
                    }
                }
                lblItemBoosts.text = InnNGUIUtil.CreateItemBoostString(itemTemplate, player);
                lblItemClass.text = buyItem.GetRequiredClassDisplayedName();
            }

            // Inventory items get the same boost and class text. They also get Equip when the
            // player can use the item, and Sell with its price when the template allows selling,
            // such as "Sell: 150" for a SellPrice of 150. btnEquip, btnSell and lblBtnSell must be
            // assigned for this path.
            InventoryEquippableItemSliderItem inventoryItem = sliderItem as InventoryEquippableItemSliderItem;
            if (inventoryItem != null)
            {
                // This is a direct cast, so an inventory item whose template isn't an
                // EquipableItemTemplate throws here, where the buy path above would get null from
                // as.
                EquipableItemTemplate itemTemplate = (EquipableItemTemplate) inventoryItem.Item.Template;
                lblItemBoosts.text = InnNGUIUtil.CreateItemBoostString(itemTemplate, player);
                lblItemClass.text = inventoryItem.GetRequiredPlayerClassName();

                btnEquip.gameObject.SetActiveRecursively(inventoryItem.CanUseItem());
                if (itemTemplate.IsSellable())
                {
                    btnSell.gameObject.SetActiveRecursively(true);
                    lblBtnSell.text = "Sell: " + itemTemplate.SellPrice;
                }
                else
                {
                    btnSell.gameObject.SetActiveRecursively(false);
                }
            }
        }
    }

    /// <summary>
    /// Shop panel for general items and appearance goods. Unlike the blacksmith panel, it checks no
    /// usability before offering a purchase. Its single extra button either equips or uses an owned
    /// item.
    /// </summary>
    [Serializable]
    public class ItemShopPanel : ShopPanel
    {
        private const string EQUIP_LABEL = "Equip";
        private const string USE_LABEL = "Use";
        public UIButton btnBuyDiamond;
        public UILabel lblBuyDiamond;

        public UIButton btnBuyGold;
        public UILabel lblBuyGold;

        public UIButton btnTabItems;
        public UIButton btnTabAppearance;
        public UIButton btnTabMyItems;

        public GameObject itemPrefabForShopList; // prefab to create when loading

        public UIButton btnEquipItem;

        /// <summary>
        /// Shows or hides the optional buy and equip buttons with the panel; UpdatePanel then
        /// narrows which of them stay visible for the selected item.
        /// </summary>
        public override void SetPanelActiveState(bool active)
        {
            base.SetPanelActiveState(active);
            if (btnBuyDiamond != null)
            {
                btnBuyDiamond.gameObject.SetActiveRecursively(active);
            }
            if (btnBuyGold != null)
            {
                btnBuyGold.gameObject.SetActiveRecursively(active);
            }
            if (btnEquipItem != null)
            {
                btnEquipItem.gameObject.SetActiveRecursively(active);
            }
        }

        public override void UpdatePanel(IItemSlider sliderItem)
        {
            base.UpdatePanel(sliderItem);
            BuyItemSliderItem buyItem = sliderItem as BuyItemSliderItem;

            if (buyItem != null)
            {
                if (btnBuyGold != null)
                {
                    // A currency button shows only when that price is above zero and the item
                    // isn't already owned.
                    if (buyItem.GetGoldPrice() > 0 && !buyItem.AlreadyOwnsItem())
                    {
                        btnBuyGold.gameObject.SetActiveRecursively(true);
                        lblBuyGold.text = buyItem.GetGoldPrice().ToString();
                    }
                    else
                    {
                        btnBuyGold.gameObject.SetActiveRecursively(false);
                    }
                }
                if (btnBuyDiamond != null)
                {
                    if (buyItem.GetDiamondsPrice() > 0 && !buyItem.AlreadyOwnsItem())
                    {
                        btnBuyDiamond.gameObject.SetActiveRecursively(true);
                        lblBuyDiamond.text = buyItem.GetDiamondsPrice().ToString();
                    }
                    else
                    {
                        btnBuyDiamond.gameObject.SetActiveRecursively(false);
                    }
                }
            }

            // The equip button stays visible only for an inventory item that isn't equipped yet;
            // buy items and equipped items hide it. Its child label reads Equip for equippable
            // items and Use for everything else.
            if (btnEquipItem != null)
            {
                InventoryItemSliderItem inventoryItem = sliderItem as InventoryItemSliderItem;
                if (inventoryItem != null && !inventoryItem.IsItemEquipped())
                {
                    btnEquipItem.gameObject.SetActiveRecursively(true);
                    if (inventoryItem.IsEquippableItem())
                        btnEquipItem.GetComponentInChildren<UILabel>().text = EQUIP_LABEL;
                    else
                        btnEquipItem.GetComponentInChildren<UILabel>().text = USE_LABEL;
                }
                else
                {
                    btnEquipItem.gameObject.SetActiveRecursively(false);
                }
            }
        }
    }

    /// <summary>
    /// Holder for the last shown player stats and ranks. Every field starts at -1 rather than 0,
    /// and rankGlobal is a long while the other counts are int.
    /// </summary>
    [Serializable]
    public class CachedPlayerStats
    {
        public int strength = -1, defense = -1, agility = -1, hp = -1;
        public int wins = -1, losses = -1, percent = -1, streak = -1;
        public long rankGlobal = -1;
        public int rankFriends = -1;
    }

    [Serializable]
    public class PanelManager
    {
        public InnTab innTab;
        public MenuOption menuOption;

        public int selectedItemIndex;

        /// <summary>
        /// Stores the currently visible panel, so it knows which panel to
        /// switch to next. After a panel is switched away from, its
        /// root panel is deactivated.
        /// </summary>
        public ShopPanel visiblePanel;

        /// <summary>
        /// Panel that was visible before the latest switch; DelayedHide deactivates it one frame
        /// later, and HidePanel clears it.
        /// </summary>
        public ShopPanel lastPanel;

        /// <summary>
        /// This function makes sure that panels are switched correctly. The
        /// new panel becomes the visiblePanel and the previous one becomes
        /// the lastPanel, which is hidden one frame later.
        /// </summary>
        public void SwitchToPanel(ShopPanel newPanel)
        {
            // don't switch away from the current panel
            if (visiblePanel == newPanel)
                return;

            // When SwitchToPanel is called, the old visible shop panel becomes
            // the last panel visible.
            lastPanel = visiblePanel;
            visiblePanel = newPanel;

            // turn on the new panel. activate the new panel 1 frame
            // before deactivating the old panel
            visiblePanel.rootPanel.SetActiveRecursively(true);
            // The coroutine runs on a MonoBehaviour of the new panel's root, which only works
            // because that root was just activated; Unity won't start a coroutine on an inactive
            // object. rootPanel therefore needs a MonoBehaviour component, or GetComponent returns
            // null and this call throws.
            visiblePanel.rootPanel.GetComponent<MonoBehaviour>().StartCoroutine(DelayedHide());
        }

        /// <summary>
        /// This function is used to delay deactivating the last panel
        /// </summary>
        private IEnumerator DelayedHide()
        {
            // Resumes on the next frame. lastPanel is read at that moment, not when the coroutine
            // started, and it is null on a first switch when nothing was visible before.
            yield return null;
            if (lastPanel != null)
            {
                lastPanel.rootPanel.SetActiveRecursively(false);
            }
        }

        // This function is used to deactivate the currently active panel.
        public void HidePanel()
        {
            if (visiblePanel == null)
            {
                Debug.LogError("Attempted to hide panel when panel was already hidden!");
                return;
            }

            // Clearing lastPanel too means a DelayedHide that resumes after this point finds null
            // and hides nothing.
            visiblePanel.rootPanel.gameObject.SetActiveRecursively(false);
            visiblePanel = null;
            lastPanel = null;
        }
    }

    /// <summary>
    /// Base for the inn panels. rootPanel is what PanelManager activates and deactivates, and
    /// CurrentTab lets a subclass see which tab is open. The item name and description labels are
    /// optional and are filled from any IItemSlider.
    /// </summary>
    [Serializable]
    public abstract class ShopPanel
    {
        public int CurrentTab { get; set; }
        public GameObject rootPanel;
        public UIButton btnExit;
        public UILabel lblItemDescription;
        public UILabel lblItemName;

        /// <summary>
        /// Subclasses call this first and then fill their own widgets. The labels are null-checked
        /// but sliderItem is not, so it must be non-null whenever either label is assigned.
        /// </summary>
        public virtual void UpdatePanel(IItemSlider sliderItem)
        {
            if (lblItemDescription != null)
            {
                lblItemDescription.text = sliderItem.GetDescription();
            }

            if (lblItemName != null)
            {
                lblItemName.text = sliderItem.GetNameToDisplay();
            }
        }

        public virtual void SetPanelActiveState(bool active)
        {
            if (lblItemName != null)
            {
                lblItemName.gameObject.SetActiveRecursively(active);
            }

            if (lblItemDescription != null)
            {
                lblItemDescription.gameObject.SetActiveRecursively(active);
            }
        }
    }

    /// <summary>
    /// Panel listing the player's equipment inside the stats screen, with one button that equips or
    /// unequips the selected item.
    /// </summary>
    [Serializable]
    public class StatsInventoryPanel : ShopPanel
    {
        public UIButton btnTabStats;
        public UIButton btnTabInventory;

        public UILabel lblDescription;

        public UILabel lblSkillEP;
        public UILabel lblSkillClass;
        public UILabel lblSkillName;

        public GameObject itemPrefabForShopList; // prefab to create when loading

        public UIButton btnEquipSkill;
        public GamePlayer player;

        /// <summary>
        /// This override doesn't call the base method. Turning the panel off blanks the five text
        /// labels instead of hiding them, while the equip button is shown or hidden with active.
        /// </summary>
        public override void SetPanelActiveState(bool active)
        {
            // hide those labels when turning off stuff
            if (!active)
            {
                lblSkillName.text = string.Empty;
                lblDescription.text = string.Empty;
                lblSkillEP.text = string.Empty;
                lblSkillClass.text = string.Empty;
                lblItemDescription.text = string.Empty;
            }

            btnEquipSkill.gameObject.SetActiveRecursively(active);
        }

        public override void UpdatePanel(IItemSlider sliderItem)
        {
            base.UpdatePanel(sliderItem);
            // The item must be an InventoryEquippableItemSliderItem, since the as cast gives null
            // for anything else and the lines below dereference it. The boost text of its
            // equipable template goes into lblSkillEP and the required class name into
            // lblSkillClass.
            InventoryEquippableItemSliderItem invItem = sliderItem as InventoryEquippableItemSliderItem;

            UpdateEquipButton(invItem);

            lblSkillName.text = invItem.GetNameToDisplay();
            lblItemDescription.text = invItem.GetDescription();
            lblSkillEP.text = InnNGUIUtil.CreateItemBoostString((EquipableItemTemplate) invItem.Item.Template, player);
            lblSkillClass.text = invItem.GetRequiredPlayerClassName();
        }

        /// <summary>
        /// Takes the base inventory slider type, so the equippable subtype passed above fits. The
        /// button shows only when the item can be used, labelled Unequip if it is already equipped
        /// and Equip otherwise.
        /// </summary>
        private void UpdateEquipButton(InventoryItemSliderItem item)
        {
            if (item.CanUseItem())
            {
                btnEquipSkill.gameObject.SetActiveRecursively(true);
                btnEquipSkill.GetComponentInChildren<UILabel>().text = item.IsItemEquipped() ? "Unequip" : "Equip";
            }
            else
            {
                btnEquipSkill.gameObject.SetActiveRecursively(false);
            }
        }
    }

    /// <summary>
    /// Widget references for the full stats view; it adds no behaviour of its own to ShopPanel.
    /// </summary>
    [Serializable]
    public class StatsFullInfoPanel : ShopPanel
    {
        public UIButton btnTabStats;
        public UIButton btnTabInventory;

        public UILabel lblAgility;
        public UILabel lblDefense;
        public UILabel lblHP;
        public UILabel lblLosses;
        public UILabel lblRankFriends;
        public UILabel lblRankWorld;
        public UILabel lblStreak;
        public UILabel lblStrength;
        public UILabel lblWinRatio;
        public UILabel lblWins;
    }

    /// <summary>
    /// Panel for skills, with one tab of skills to buy and one of skills the player owns.
    /// CurrentTab, set to NEW_SKILLS_TAB or MY_SKILLS_TAB, decides how UpdatePanel reads the item.
    /// </summary>
    [Serializable]
    public class TrainerHallPanel : ShopPanel
    {
        public UIButton btnBuyDiamond;
        public UILabel lblBuyDiamond;

        public UIButton btnBuyGold;
        public UILabel lblBuyGold;

        public UIButton btnTabNewSkills;
        public UIButton btnTabMySkills;

        public UILabel lblEPCost;
        public UILabel lblSkillClass;

        public GameObject itemPrefabForShopList; // prefab to create when loading

        public UIButton btnEquipSkill;

        public UILabel lblEquipSkill;

        public const int NEW_SKILLS_TAB = 0;
        public const int MY_SKILLS_TAB = 1;

        public override void SetPanelActiveState(bool active)
        {
            base.SetPanelActiveState(active);
            if (btnBuyDiamond != null)
            {
                btnBuyDiamond.gameObject.SetActiveRecursively(active);
            }
            if (btnBuyGold != null)
            {
                btnBuyGold.gameObject.SetActiveRecursively(active);
            }
            lblEPCost.gameObject.SetActiveRecursively(active);
            lblSkillClass.gameObject.SetActiveRecursively(active);

            if (btnEquipSkill != null)
            {
                btnEquipSkill.gameObject.SetActiveRecursively(active);
            }
        }

        public override void UpdatePanel(IItemSlider sliderItem)
        {
            base.UpdatePanel(sliderItem);

            // On the My Skills tab the item is read as an InventorySkillSliderItem and the buy
            // buttons always hide. The equip button and its label show only when the player meets
            // the skill's usability requirements, reading Unequip or Equip. Any CurrentTab value
            // other than MY_SKILLS_TAB, not only NEW_SKILLS_TAB, takes the buy path below.
            if (CurrentTab == MY_SKILLS_TAB)
            {
                InventorySkillSliderItem item = sliderItem as InventorySkillSliderItem;

                if (item == null)
                {
                    Debug.LogError("sliderItem is null? " + sliderItem);
                }

                lblSkillClass.text = item.Skill.PlayerClass.ToString();
                // The cost text is the number followed by " EP", for example "3 EP".
                lblEPCost.text = item.Skill.GetEpCost().ToString() + " EP";

                if (btnBuyDiamond != null)
                {
                    btnBuyDiamond.gameObject.SetActiveRecursively(false);
                }
                if (btnBuyGold != null)
                {
                    btnBuyGold.gameObject.SetActiveRecursively(false);
                }
                if (item.MeetsUsabilityRequirements())
                {
                    btnEquipSkill.gameObject.SetActiveRecursively(true);
                    lblEquipSkill.gameObject.SetActiveRecursively(true);
                    lblEquipSkill.text = item.AlreadyEquipped() ? "Unequip" : "Equip";
                }
                else
                {
                    btnEquipSkill.gameObject.SetActiveRecursively(false);
                    lblEquipSkill.gameObject.SetActiveRecursively(false);
                }
            }
            else
            {
                // On the buy tab the gold button shows only when BuyCost is above zero and the
                // player can use the skill; a BuyCost of 200 shows 200. Skills are never offered
                // for diamonds here, so that button is always hidden.
                BuySkillSliderItem item = sliderItem as BuySkillSliderItem;
                if (lblBuyGold != null)
                {
                    lblBuyGold.text = item.GetSkill().BuyCost.ToString();
                }

                lblSkillClass.text = item.GetSkill().PlayerClass.ToString();
                lblEPCost.text = item.GetSkill().GetEpCost() + " EP";

                if (btnBuyGold != null)
                {
                    if (item.GetSkill().BuyCost > 0 && item.MeetsUsabilityRequirements())
                    {
                        btnBuyGold.gameObject.SetActiveRecursively(true);
                        lblBuyGold.text = item.GetSkill().BuyCost.ToString();
                    }
                    else
                    {
                        btnBuyGold.gameObject.SetActiveRecursively(false);
                    }
                }
                if (btnBuyDiamond != null)
                {
                    btnBuyDiamond.gameObject.SetActiveRecursively(false);
                }
            }
        }
    }

    /// <summary>
    /// Drives the row of skill slot icons, the highlight marking the chosen slot, and a screen
    /// blanket shown while a skill is being equipped.
    /// </summary>
    [Serializable]
    public class SkillSlotsFrame
    {
        public static readonly int FIRST_SELECTED_SLOT = 0;

        public enum States
        {
            NONE = 0,
            EquippingSkill = 1
        } ;

        /// <summary>
        /// -1 means no slot is chosen; passing it to SelectedIndex hides the highlight.
        /// </summary>
        public static readonly int NO_SELECTED_SLOT = -1;
        public static readonly string SKILL_UNLOCK_COST_PARAM = "SKILL_SLOT_UNLOCK_COST";

        public GameObject rootPanel;
        public List<GameObject> slots;
        public GameObject rootScreenBlanket;
        private int selectedIndex;
        public GameObject selectedSlot;
        public UIButton btnUnlockSlot;
        public UILabel lblUnlockSlotCost;
        public static readonly string SPRITE_SKILL_LOCKED = "Skill_icon_locked";
        public static readonly string SPRITE_SKILL_UNLOCKED = "Skill_icon_empty";

        private States state = States.NONE;
        public byte skillSlotToRemove;

        /// <summary>
        /// The setter hides the highlight object for NO_SELECTED_SLOT and shows it for any other
        /// value, without moving it. SetSelectedSlot moves the highlight instead and bypasses this
        /// setter.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value == NO_SELECTED_SLOT)
                {
                    selectedSlot.active = false;
                }
                else
                {
                    selectedSlot.active = true;
                }
                selectedIndex = value;
            }
        }

        public States State
        {
            get { return state; }
            // Any state other than EquippingSkill hides the blanket, so setting NONE always clears
            // the darkening.
            set
            {
                state = value;
                if (state == States.EquippingSkill)
                {
                    Debug.Log("ZNO - Darkening the UI.");
                    rootScreenBlanket.SetActiveRecursively(true);
                }
                else
                {
                    Debug.Log("ZNO - removing darkness.");
                    rootScreenBlanket.SetActiveRecursively(false);
                }
            }
        }

        /// <summary>
        /// Orders slots by the number after the last underscore in each name, compared as integers,
        /// so a name ending _2 sorts before one ending _10, which string order would reverse. A
        /// name with no underscore is parsed whole, and a suffix that isn't an integer makes
        /// int.Parse throw.
        /// </summary>
        public void SortSlots()
        {
            slots.Sort(
                delegate(GameObject x, GameObject y)
                {
                    int xIndex = int.Parse(x.name.Substring(x.name.LastIndexOf("_") + 1));
                    int yIndex = int.Parse(y.name.Substring(y.name.LastIndexOf("_") + 1));
                    return xIndex - yIndex;
                } );
            // never have a state changed when you repaint everything, since
            // this is always called in the beginning when we change panels
            State = States.NONE;
        }

        /// <summary>
        /// Reads or writes the sprite of the slot at selectedIndex; with NO_SELECTED_SLOT (-1) the
        /// index is out of range and the list throws. The setter refreshes the sprite's UVs so the
        /// new sprite name shows.
        /// </summary>
        public string SelectedSpriteName
        {
            get { return slots[selectedIndex].GetComponent<UISprite>().spriteName; }
            set
            {
                slots[selectedIndex].GetComponent<UISprite>().spriteName = value;
                slots[selectedIndex].GetComponent<UISprite>().UpdateUVs(true);
            }
        }

        /// <summary>
        /// Sets the index directly, leaving the highlight's active state as it was, and moves the
        /// highlight onto that slot; slot must be a valid index into slots.
        /// </summary>
        public void SetSelectedSlot(int slot)
        {
            selectedIndex = slot;
            selectedSlot.transform.position = slots[selectedIndex].transform.position;
        }

        /// <summary>
        /// Repaints every slot in two passes. First each slot gets the locked or empty sprite by
        /// its index, then each equipped skill overwrites the sprite at its EquippedSlot with the
        /// skill's icon. This order matters, because the first pass would otherwise wipe the skill
        /// icons. The equipped skills are sorted by ascending EquippedSlot before painting.
        /// </summary>
        public void UpdateSlots(GamePlayer player)
        {
            if (player == null)
            {
                Debug.LogError("THe world is crashing down because we're updating the players GUI skills and the player is null.");
            }

            lblUnlockSlotCost.text = GameConfig.GetIntParam(SKILL_UNLOCK_COST_PARAM).ToString();
            List<EquippedSkill> equippedSkills = player.GetEquippedSkills();
            equippedSkills.Sort(
                delegate(EquippedSkill x, EquippedSkill y) { return x.EquippedSlot - y.EquippedSlot; });

            // handle the empty slots
            for (int i = 0; i < slots.Count; i++)
            {
                // Slots up to and including SkillEquipLevel are unlocked. With a SkillEquipLevel
                // of 2, slots 0, 1 and 2 show the empty sprite and slot 3 onward shows the locked
                // one.
                if (i > player.PlayerCommonData.SkillEquipLevel)
                    slots[i].GetComponent<UISprite>().spriteName = SPRITE_SKILL_LOCKED;
                else
                    slots[i].GetComponent<UISprite>().spriteName = SPRITE_SKILL_UNLOCKED;

                slots[i].GetComponent<UISprite>().UpdateUVs(true);
            }

            foreach (EquippedSkill skill in equippedSkills)
            {
                // EquippedSlot is used directly as an index into slots, so every equipped skill's
                // slot must be below slots.Count.
                slots[skill.EquippedSlot].GetComponent<UISprite>().spriteName = skill.Skill.TextureIconFileName;
                slots[skill.EquippedSlot].GetComponent<UISprite>().UpdateUVs(true);
            }
        }
    }

    public static class InnNGUIUtil
    {
        /// <summary>
        /// Comparison for List.Sort. A null item sorts after a non-null one, and an item of a class
        /// the player owns sorts before one of an unowned class. Items that are both owned or both
        /// unowned sort by class in descending order, since b minus a is positive when b's class is
        /// higher. For example, owned classes 1 and 3 give 3 - 1 = 2, which puts class 3 first.
        /// </summary>
        public static int CheckOwnedClasses(GamePlayer player, IClassedItem a, IClassedItem b)
        {
            if (a == null)
            {
                return 1;
            }
            if (b == null)
            {
                return -1;
            }

            bool aIsOwned = player.PlayerCommonData.OwnedClasses.Contains(a.GetClass());
            bool bIsOwned = player.PlayerCommonData.OwnedClasses.Contains(b.GetClass());

            //sort unowned classes to the end of the tab, as we progress the more likely the player will be to get that unowned class
            if ((aIsOwned) && (!bIsOwned))
            {
                return -1;
            }
            if ((bIsOwned) && (!aIsOwned))
            {
                return 1;
            }

            return b.GetClass() - a.GetClass();
        }

        /// <summary>
        /// Creates the string that lists the various stat boosts from an item.
        /// </summary>
        /// <returns>The item boost string.</returns>
        /// <param name="template">Template.</param>
        public static string CreateItemBoostString(EquipableItemTemplate template, GamePlayer player)
        {
            // Each stat above zero adds a "+N NAME" entry, in the order agility, strength,
            // defense. Zero or negative stats add nothing, and a template with none gives an empty
            // string. Agility 5 and defense 3 give "+5 AGILITY  +3 DEFENSE", with two spaces after
            // each entry except defense, which always comes last.
            StringBuilder sb = new StringBuilder();
            if (template.Agility > 0)
            {
                sb.Append("+");
                sb.Append(template.Agility);
                sb.Append(" AGILITY  ");
            }
            if (template.Strength > 0)
            {
                sb.Append("+");
                sb.Append(template.Strength);
                sb.Append(" STRENGTH  ");
            }
            if (template.Defense > 0)
            {
                sb.Append("+");
                sb.Append(template.Defense);
                sb.Append(" DEFENSE");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Tints the first UITexture found on the row or its children to half grey.
        /// RemoveDarknessOnShopListItem sets the tint back to white, which shows the texture
        /// unchanged.
        /// </summary>
        public static void DarkenShopListItem(GameObject gameObject)
        {
            gameObject.GetComponentInChildren<UITexture>().color = new Color(0.5f, 0.5f, 0.5f);
        }

        public static void RemoveDarknessOnShopListItem(GameObject gameObject)
        {
            gameObject.GetComponentInChildren<UITexture>().color = Color.white;
        }
    }
}
