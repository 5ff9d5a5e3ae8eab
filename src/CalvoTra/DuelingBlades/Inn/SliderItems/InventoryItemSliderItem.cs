/*
 * Wraps one inventory Item for the owning player so a slider can show it, decide whether it can be
 * used, pass use and sell requests to an InventoryActionHandler, and order it against other
 * entries. Display text, icon name and prices are all read from item.Template. An item whose
 * template is a DurationItemTemplate is refused while ItemEffectsService reports an effect other
 * than NULL_EFFECT for its ItemType. Two CompareTo overloads give a price order and a
 * consumable/class order.
 */
using CalvoTra.DuelingBlades.Inn.gui.ActionHandler;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Network.ResponseService;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Items;
using System;

namespace CalvoTra.DuelingBlades.Inn.SliderItems
{
    using Item = CalvoTra.DuelingBlades.Items.Item;
    public class InventoryItemSliderItem : IClassedItem, IItemSlider, IPricedItem
    {
        /// <summary>
        /// Only the four-argument constructor sets this, and CanUseDurationItem reads it, so
        /// duration items need to be built through that constructor.
        /// </summary>
        private readonly ItemEffectsService itemEffectsService;

        protected Item item;
        protected GamePlayer player;
        protected InventoryActionHandler inventoryActionHandler;

        /// <summary>
        /// Chains to the three-argument constructor first, then adds the effects service.
        /// </summary>
        public InventoryItemSliderItem(Item item, GamePlayer player, InventoryActionHandler inventoryActionHandler,
            ItemEffectsService itemEffectsService) : this(item,player,inventoryActionHandler)
        {
            this.itemEffectsService = itemEffectsService;
        }

        public InventoryItemSliderItem(Item item, GamePlayer player, InventoryActionHandler inventoryActionHandler)
        {
            this.item = item;
            this.player = player;
            this.inventoryActionHandler = inventoryActionHandler;
        }

        /// <summary>
        /// Defaults for plain items: class requirements always pass, and nothing is equipped,
        /// equippable or sellable. Subclasses can override these.
        /// </summary>
        public virtual bool MeetsPlayerClassRequirement()
        {
            return true;
        }

        public virtual bool IsMatchingPlayerClass()
        {
            return true;
        }

        public virtual String GetRequiredPlayerClassName()
        {
            return string.Empty;
        }

        public virtual bool IsItemEquipped()
        {
            return false;
        }

        public virtual bool IsEquippableItem()
        {
            return false;
        }

        public virtual bool CanSellItem()
        {
            return false;
        }

        /// <summary>
        /// A duration item whose effect is still active is refused before the item's own CanUseItem
        /// check runs, so that check only sees items that passed the duration test.
        /// </summary>
        public virtual bool CanUseItem()
        {
            if (IsDurationItem() && !CanUseDurationItem())
            {
                return false;
            }

            return item.CanUseItem(player);
        }

        public InventoryActionHandler InventoryActionHandler
        {
            get { return inventoryActionHandler; }
        }

        public Item Item
        {
            get { return item; }
        }

        /// <summary>
        /// Does nothing when CanUseItem is false, so the handler is only asked to use items that
        /// passed both checks.
        /// </summary>
        public void UseItem(ReceivedResponse response = null)
        {
            if (CanUseItem())
            {
                inventoryActionHandler.UseItem(item, response);
            }
        }

        /// <summary>
        /// Goes straight to the handler and returns its answer; CanSellItem is not consulted here.
        /// </summary>
        public bool SellItem(ReceivedResponse response = null)
        {
            return inventoryActionHandler.SellItem(item, response);
        }

        public bool IsDurationItem()
        {
            DurationItemTemplate durationItemTemplate = item.Template as DurationItemTemplate;
            return durationItemTemplate != null;
        }

        public virtual string GetRequirementsMessage()
        {
            if (IsDurationItem())
            {
                return CanUseDurationItem() ? string.Empty : "Currently Active";
            }

            return string.Empty;
        }

        /// <summary>
        /// Casts directly, so call it only after IsDurationItem returned true. The item is usable
        /// only when no effect of the template's ItemType is active.
        /// </summary>
        private bool CanUseDurationItem()
        {
            DurationItemTemplate durationItemTemplate =
                (DurationItemTemplate) item.Template;
            ItemType itemType = durationItemTemplate.ItemType;
            return itemEffectsService.GetItemEffect(itemType) == ItemEffect.NULL_EFFECT;
        }

        public string GetNameToDisplay()
        {
            return item.Template.Name;
        }

        /// <summary>
        /// Lower-cases the template name and turns spaces into underscores, e.g. Health Potion
        /// gives menu_item_health_potion.
        /// </summary>
        public virtual string GetIconName()
        {
            return "menu_item_" + item.Template.Name.ToLower().Replace(' ', '_');
        }

        public string GetDescription()
        {
            return item.Template.Description;
        }

        public virtual PlayerClass GetClass()
        {
            return PlayerClass.NOVICE;
        }

        public bool MeetsUsabilityRequirements()
        {
            return false;
        }

        /// <summary>
        /// A null b puts a first. An entry whose class the player owns goes before one whose class
        /// is not owned. Otherwise the enum difference decides: a's value 1 and b's 3 give 2, so a
        /// sorts after b.
        /// </summary>
        public int CheckOwnedClasses(IClassedItem a, IClassedItem b)
        {
            if (b == null)
            {
                return -1;
            }

            bool aInClasses = player.PlayerCommonData.OwnedClasses.Contains(a.GetClass());
            bool bInClasses = player.PlayerCommonData.OwnedClasses.Contains(b.GetClass());

            if (aInClasses && !bInClasses)
            {
                return -1;
            }

            if (bInClasses && !aInClasses)
            {
                return 1;
            }

            return b.GetClass() - a.GetClass();
        }

        /// <summary>
        /// Orders by gold price, then by diamonds on a tie; e.g. 100 gold against 80 gives 20,
        /// placing this after other. Credits are not compared.
        /// </summary>
        public int CompareTo(IPricedItem other)
        {
            int priceCompare = GetGoldPrice() - other.GetGoldPrice();
            if (priceCompare == 0)
            {
                priceCompare = GetDiamondsPrice() - other.GetDiamondsPrice();    
            }
            return priceCompare;
        }

        public int GetGoldPrice()
        {
            return item.Template.GetGoldPrice();
        }

        public int GetCreditsPrice()
        {
            return item.Template.GetCreditsPrice();
        }

        public int GetDiamondsPrice()
        {
            return item.Template.GetDiamondsPrice();
        }

        /// <summary>
        /// Consumables come before non-consumables, and two consumables order by ItemType value.
        /// Any other pairing, including an other that is not an InventoryItemSliderItem, returns 1.
        /// </summary>
        public virtual int CompareTo(IClassedItem other)
        {
            InventoryItemSliderItem otherInventoryItemSliderItem = other as InventoryItemSliderItem;
            if (otherInventoryItemSliderItem != null)
            {
                if (IsConsumableItem() && !otherInventoryItemSliderItem.IsConsumableItem())
                {
                    return -1;
                }

                if (!IsConsumableItem() && otherInventoryItemSliderItem.IsConsumableItem())
                {
                    return 1;
                }

                if (IsConsumableItem() && otherInventoryItemSliderItem.IsConsumableItem())
                {
                    return item.Template.ItemType - otherInventoryItemSliderItem.item.Template.ItemType;
                }
            }
            
            return 1;
        }

        /// <summary>
        /// Only XP_BONUS and ADD_AP count as consumable for sorting.
        /// </summary>
        internal bool IsConsumableItem()
        {
            return item.Template.ItemType == ItemType.XP_BONUS || item.Template.ItemType == ItemType.ADD_AP;
        }
    }
}
