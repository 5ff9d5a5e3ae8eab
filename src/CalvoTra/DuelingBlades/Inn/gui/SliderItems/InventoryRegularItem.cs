/*
 * Draws one inventory item card and offers its actions through a click, a double-click and a popup
 * menu. The card shows the template name and an icon button with an item tooltip. When the item
 * cannot be used, the icon is dimmed and the requirement message is drawn over it, and the base
 * class then adds the count. CanUseItem decides the dimming, whether the card can be dragged and
 * which menu entries appear. Actions go to the wrapped InventoryItemSliderItem or to its
 * InventoryActionHandler.
 */
using CalvoTra.DuelingBlades.Inn.gui.Menu;
using CalvoTra.DuelingBlades.Inn.SliderItems;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Player;
using UnityEngine;
using CalvoTra.DuelingBlades.GUIUtility.Tooltip;
using CalvoTra.UnityCommons.Util.Window;
using CalvoTra.UnityCommons.Util.ClickHandler;

namespace CalvoTra.DuelingBlades.Inn.gui.SliderItems
{
    using Item = CalvoTra.DuelingBlades.Items.Item;
    public class InventoryRegularItem : InventoryWindowItem, ClickableEntity, DoubleClickableEntity, PopupMenuEntity
    {
        private static readonly float ICON_OFFSET_X = 10f;
        private static readonly float ICON_OFFSET_Y = 9f;
        private static readonly int ITEM_ICON_WIDTH = 70;
        private static readonly int ITEM_ICON_HEIGHT = 60;
        private static readonly int INFO_TEXT_OFFSET_X = 13;
        private static readonly int INFO_TEXT_OFFSET_Y = 8;
        private static readonly int TEXT_DIMENSIONS = 10;

        private Rect itemIconInfo;
        private InventoryItemSliderItem inventoryItemSliderItem;

        /// <summary>
        /// The stack count is read once here and kept by the base class, so a later change to
        /// Item.Count shows only after a new card is built.
        /// </summary>
        public InventoryRegularItem(InventoryItemSliderItem inventoryItemSliderItemImpl) : base(inventoryItemSliderItemImpl.Item.Count)
        {
            this.inventoryItemSliderItem = inventoryItemSliderItemImpl;
        }

        public override bool Draw(float x, float y)
        {
            Rect itemLabelInfo = new Rect(x, y, Width, Height);
            GUI.Label(itemLabelInfo, Item.Template.Name, GUI.skin.customStyles[23]);

            GUIStyle tooltipStyle = GUI.skin.customStyles[9];
            // Stored so ItemInfo can report where the icon was last drawn; before the first Draw
            // it is the default empty Rect.
            itemIconInfo = new Rect(x + ICON_OFFSET_X, y + ICON_OFFSET_Y, ITEM_ICON_WIDTH, ITEM_ICON_HEIGHT);
            bool button = GUI.Button(itemIconInfo, new GUIContent("", TooltipFactory.CreateItemTooltip(Item.Template)), tooltipStyle);

            
            string requirementMessage = inventoryItemSliderItem.GetRequirementsMessage();
            if (!inventoryItemSliderItem.CanUseItem())
            {
                GUI.DrawTexture(itemIconInfo, EquipIconHelper.DimTexture);
                GUI.Label(itemIconInfo, requirementMessage, GUI.skin.GetStyle("RequireMessage"));
                // The "Requires" badge appears only when the class requirement fails; other failed
                // requirements just dim the icon and show the message.
                GUI.Label(new Rect(x + INFO_TEXT_OFFSET_X, y + INFO_TEXT_OFFSET_Y, TEXT_DIMENSIONS, TEXT_DIMENSIONS),
                                     inventoryItemSliderItem.MeetsPlayerClassRequirement() ? "" : "Requires", GUI.skin.customStyles[11]);
            }
            // Called last so the count label is drawn over the icon and the dim overlay.
            base.Draw(x, y);

            return button;
        }

        public Item Item
        {
            get { return inventoryItemSliderItem.Item; }
        }

        public override Rect ItemInfo
        {
            get 
            { 
                return itemIconInfo; 
            }
        }

        public override string GetIconName
        {
            get 
            {
                // Lowercases the name and turns spaces into underscores, so a template named "Iron
                // Sword" gives "menu_itemiron_sword".
                return "menu_item" + Item.Template.Name.ToLower().Replace(' ', '_'); 
            }
        }

        public override bool DragEnabled()
        {
            return inventoryItemSliderItem.CanUseItem();
        }

        public void HandleDoubleClick()
        {
            inventoryItemSliderItem.UseItem(null);
        }

        public PopupMenu GetPopupMenu()
        {
            PopupMenu popup;
            System.Collections.Generic.List<MenuItem> menuItems = new System.Collections.Generic.List<MenuItem>();

            // A usable item gets Equip (for equippable or duration templates) or Use, and gets
            // Sell only when its sell price is positive. An unusable item gets Sell alone,
            // whatever its price, unless it is equipped. An equipped unusable item gets no entries
            // and falls back to the shared NULL_POPUP_MENU.
            if (inventoryItemSliderItem.CanUseItem())
            {
                string useType = Item.Template is EquipableItemTemplate || Item.Template is DurationItemTemplate ? "Equip" : "Use";
                menuItems.Add(new UseMenuItem(useType, Item, inventoryItemSliderItem.InventoryActionHandler));
                if(Item.Template.SellPrice > 0)
                    menuItems.Add(new SellMenuItem(Item, inventoryItemSliderItem.InventoryActionHandler));
            }
            else if(!inventoryItemSliderItem.IsItemEquipped())
            {
                menuItems.Add(new SellMenuItem(Item, inventoryItemSliderItem.InventoryActionHandler));
            }

            if (menuItems.Count > 0)
            {
                popup = new PopupMenu(menuItems.ToArray());
            }
            else
            {
                popup = PopupMenu.NULL_POPUP_MENU;
            }

            return popup;
        }
    }
}
