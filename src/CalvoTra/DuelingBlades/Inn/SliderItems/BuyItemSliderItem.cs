/*
 * Slider entry for one shop item. It reads prices, name, icon and description from its
 * BuyItemTemplate, decides which buy buttons are shown and enabled, and routes purchases to
 * BuyItemActionHandler. Subclasses override the class-requirement, ownership, required-class-name
 * and icon-name hooks; the base treats every item as usable and not owned. Three comparisons
 * exist: by object using template costs, by IPricedItem using current prices, and by IClassedItem
 * using class, consumable type and owned classes.
 */
using System;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Inn.gui.ActionHandler;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Items.Buy;
using CalvoTra.DuelingBlades.Player;

namespace CalvoTra.DuelingBlades.Inn.SliderItems
{
    public class BuyItemSliderItem : IComparable, IComparable<IClassedItem>, IComparable<IPricedItem>, IClassedItem, IItemSlider, IPricedItem
    {
        /// <summary>
        /// Used by subclasses and CheckOwnedClasses. The balance checks instead read the GamePlayer
        /// held by buyItemActionHandler.
        /// </summary>
        protected GamePlayer player;
        private BuyItemActionHandler buyItemActionHandler;
        private BuyItemTemplate buyItemTemplate;

        public BuyItemSliderItem(GamePlayer player, BuyItemActionHandler buyItemActionHandler, BuyItemTemplate buyItemTemplate)
        {
            this.player = player;
            this.buyItemActionHandler = buyItemActionHandler;
            this.buyItemTemplate = buyItemTemplate;
        }

        public bool DisplayBuyWithGoldButton()
        {
            // The Display methods only decide visibility: a price of zero hides that button. The
            // IsBuy...Active methods decide whether it is enabled.
            return GetGoldPrice() > 0;
        }

        public bool DisplayBuyWithCreditsButton()
        {
            return GetCreditsPrice() > 0;
        }

        public virtual bool IsBuyWithCreditsButtonActive()
        {
            // Credits purchases check only the class requirement, not any balance.
            return MeetsClassRequirements();
        }

        public bool DisplayBuyWithDiamondsButton()
        {
            return GetDiamondsPrice() > 0;
        }

        public virtual bool IsBuyWithDiamondsButtonActive()
        {
            // With the FACEBOOK_ITEMS_ENABLED config flag on, the button stays enabled without
            // enough diamonds. BuyWithDiamonds then sends the player to BuyDiamonds instead.
            return MeetsClassRequirements() &&
                (HasEnoughDiamonds() || GameConfig.GetBoolParam("FACEBOOK_ITEMS_ENABLED"));
        }

        public bool HasEnoughDiamonds()
        {
            // A balance equal to the price counts as enough.
            return buyItemActionHandler.GamePlayer.PlayerCommonData.Diamonds >= GetDiamondsPrice();
        }

        public virtual bool IsBuyWithGoldButtonActive()
        {
            return MeetsClassRequirements() &&
                (HasEnoughGold() || GameConfig.GetBoolParam("FACEBOOK_ITEMS_ENABLED"));
        }

        public bool HasEnoughGold()
        {
            return buyItemActionHandler.GamePlayer.PlayerCommonData.Gold >= GetGoldPrice();
        }

        public int GetGoldPrice()
        {
            return buyItemTemplate.Template.GetGoldPrice();
        }

        public int GetCreditsPrice()
        {
            return buyItemTemplate.Template.GetCreditsPrice();
        }

        public int GetDiamondsPrice()
        {
            return buyItemTemplate.Template.GetDiamondsPrice();
        }

        public string GetItemName()
        {
            return buyItemTemplate.Template.Name;
        }

        public bool MeetsUsabilityRequirements()
        {
            // Usable means the class requirement is met and the item is not already owned.
            return MeetsClassRequirements() && !AlreadyOwnsItem();
        }

        public ItemTemplate GetItemTemplate()
        {
            return buyItemTemplate.Template;
        }

        public virtual string GetRequiredClassDisplayedName()
        {
            return string.Empty;
        }

        public virtual bool MeetsClassRequirements()
        {
            return true;
        }

        public virtual bool AlreadyOwnsItem()
        {
            return false;
        }

        public void BuyWithGold()
        {
            // Does nothing when the button is disabled. The BuyGold branch is reached only when
            // the config flag enabled the button without enough gold.
            if (!IsBuyWithGoldButtonActive()) return;

            if (HasEnoughGold())
            {
                buyItemActionHandler.BuyItemWithGold(buyItemTemplate);
            }
            else
            {
                buyItemActionHandler.BuyGold();
            }
        }

        /// <summary>
        /// On the BuyGold branch the callback is not passed on, so it is not invoked from here.
        /// </summary>
        public void BuyWithGold(Action<bool> callBack)
        {
            if (!IsBuyWithGoldButtonActive()) return;

            if (HasEnoughGold())
            {
                buyItemActionHandler.BuyItemWithGold(buyItemTemplate, callBack);
            } 
            else
            {
                buyItemActionHandler.BuyGold();
            }
        }

        public void BuyWithDiamonds(Action<bool> callBack)
        {
            // Same flow as BuyWithGold, with diamond prices and the BuyDiamonds fallback.
            if (!IsBuyWithDiamondsButtonActive()) return;

            if (HasEnoughDiamonds())
            {
                buyItemActionHandler.BuyItemWithDiamonds(buyItemTemplate, callBack);
            } 
            else
            {
                buyItemActionHandler.BuyDiamonds();
            }
            

        }

        public void BuyWithCredits()
        {
            if (!IsBuyWithCreditsButtonActive()) return;
            
            // No balance check here; the action handler receives the template directly.
            buyItemActionHandler.BuyItemWithCredits(buyItemTemplate);
        }

        public virtual int CompareTo(object obj)
        {
            // Any object that is not a BuyItemSliderItem, including null, gives 1, so this item
            // sorts after it.
            BuyItemSliderItem item = obj as BuyItemSliderItem;
            if (item == null)
            {
                return 1;
            }

            return compareByCost(this, item);
        }

        public static int compareByCost(BuyItemSliderItem x, BuyItemSliderItem y)
        {
            // Uses the template's GoldCost and CreditsCost fields, not the item template prices
            // used by CompareTo(IPricedItem).
            int retVal;
            int xGoldCost = x.buyItemTemplate.GoldCost;
            int yGoldCost = y.buyItemTemplate.GoldCost;
            int xCreditCost = x.buyItemTemplate.CreditsCost;
            int yCreditCost = y.buyItemTemplate.CreditsCost;
            
            // An item with neither gold nor credit cost counts as free and is grouped with gold
            // items. Example: x costs 100 gold and y costs 50 credits only, so x is gold-or-free,
            // y is not, and the result is -1.
            bool xIsGoldOrFree = xGoldCost > 0 || (xGoldCost == 0 && xCreditCost == 0);
            bool yIsGoldOrFree = yGoldCost > 0 || (yGoldCost == 0 && yCreditCost == 0);

            if (xIsGoldOrFree && !yIsGoldOrFree)
            {
                retVal = -1;
            }
            else if (yIsGoldOrFree && !xIsGoldOrFree)
            {
                retVal = 1;
            }
            //both gold or free
            else if (xIsGoldOrFree && yIsGoldOrFree)
            {
                // Ascending gold cost. Example: 100 and 30 give 70, so x sorts after y.
                retVal = xGoldCost - yGoldCost;
            }
            //both credits
            else
            {
                retVal = xCreditCost - yCreditCost;
            }

            return retVal;
        }
        
        public string GetNameToDisplay()
        {
            return GetItemName();
        }

        public virtual string GetIconName()
        {
            // Example: the name "Iron Sword" gives "menu_item_iron_sword".
            return "menu_item_" + buyItemTemplate.Template.Name.ToLower().Replace(' ', '_');
        }

        public string GetDescription()
        {
            return GetItemTemplate().Description;
        }

        public PlayerClass GetClass()
        {

            // Only equippable templates carry a class; every other item reports NOVICE.
            if (buyItemTemplate is BuyEquipableItemTemplate)
            {
                BuyEquipableItemTemplate buyEquipableItemTemplate = buyItemTemplate as BuyEquipableItemTemplate;
                return buyEquipableItemTemplate.EmulatedEquippableItem.EquippableItemTemplate.PlayerClass;
            }
            return PlayerClass.NOVICE;
        }

        // Implements interface IPricedItem.... items itself
        public int CompareTo(IPricedItem other)
        {
            // The checks run in order and the first match wins. Gold against gold gives ascending
            // gold, diamonds sort after gold, diamonds against diamonds gives ascending diamonds.
            // Example: this item costs 10 diamonds and other costs 5 gold, so the result is 1.
            if (other == null)
            {
                return -1;
            }

            if (GetGoldPrice() > 0 && other.GetGoldPrice() > 0) {
                return GetGoldPrice() - other.GetGoldPrice();
            }
            else if (GetDiamondsPrice() > 0 && other.GetGoldPrice() > 0)
            {
                return 1;
            }
            else if (GetGoldPrice() > 0 && other.GetDiamondsPrice() > 0)
            {
                return -1;
            }
            else if (GetDiamondsPrice() > 0 && other.GetDiamondsPrice() > 0)
            {
                return GetDiamondsPrice() - other.GetDiamondsPrice();
            }
            else if (GetGoldPrice() == 0 && other.GetGoldPrice() == 0 &&
                (object)other is BuyItemSliderItem)
            {
                // Both gold prices are zero here, so the other's SellPrice minus this item's puts
                // the higher SellPrice first.
                return ((BuyItemSliderItem)other).buyItemTemplate.Template.SellPrice - buyItemTemplate.Template.SellPrice;
            }
            else if (GetGoldPrice() > 0 && other.GetGoldPrice() == 0)
            {
                return -1;
            }
            else if (GetGoldPrice() == 0 && other.GetGoldPrice() > 0)
            {
                return 1;
            }
            //otherwise compare by credits...
            else 
            {
                // Reached, for example, when both gold prices are zero and other is not a
                // BuyItemSliderItem.
                return GetCreditsPrice() - other.GetCreditsPrice();
            }
        }

        public virtual int CompareTo(IClassedItem other)
        {
            // other must not be null, because GetClass is called on it. Within one class,
            // non-consumables come before consumables, and two consumables of different types are
            // ordered by ItemType descending. Otherwise the order is by price; different classes
            // fall to CheckOwnedClasses.
            if (GetClass() == other.GetClass() && (object)other is IPricedItem)
            {
                bool isConsumableItem = IsConsumableItem();
                BuyItemSliderItem otherItem = other as BuyItemSliderItem;
                bool otherIsConsumableItem = (otherItem != null && otherItem.IsConsumableItem());

                if (isConsumableItem && !otherIsConsumableItem)
                {
                    return 1;
                }
                else if (!isConsumableItem && otherIsConsumableItem)
                {
                    return -1;
                }
                //two consumable items are being comapred...
                else if (isConsumableItem && otherIsConsumableItem && otherItem.buyItemTemplate.Template.ItemType != buyItemTemplate.Template.ItemType)
                {
                    //then comapring to see which item should be displayed first....
                    return (int)otherItem.buyItemTemplate.Template.ItemType - (int)buyItemTemplate.Template.ItemType;
                }
                return CompareTo((IPricedItem)other);
            }
            else
            {
                return CheckOwnedClasses(this, other);
            }
        }

        protected bool IsConsumableItem()
        {
            // Only the XP_BONUS and ADD_AP item types count as consumable.
            return buyItemTemplate.Template.ItemType == ItemType.XP_BONUS 
                || buyItemTemplate.Template.ItemType == ItemType.ADD_AP;
        }

        public int CheckOwnedClasses(IClassedItem a, IClassedItem b)
        {
            if (b == null)
            {
                return -1;
            }

            //see if this is an owned class...
            bool aOwnedClassMatch = player.PlayerCommonData.OwnedClasses.Contains(a.GetClass());
            // Same rule as the skill slot's version, but it reads the player field. Example: a is
            // owned and b is not, so the result is -1 and a sorts first.
            bool bOwnedClassMatch = player.PlayerCommonData.OwnedClasses.Contains(b.GetClass());

            if (aOwnedClassMatch && !bOwnedClassMatch)
            {
                return -1;
            }
            else if (bOwnedClassMatch && !aOwnedClassMatch)
            {
                return 1;
            }

            return (int)b.GetClass() - (int)a.GetClass();
        }
    }
}
