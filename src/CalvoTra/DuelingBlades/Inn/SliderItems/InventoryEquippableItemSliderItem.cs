/*
 * Wraps an EquippableItem for an inventory slider. It answers class requirements, equipped state,
 * use and sell availability, and the requirement label, and it orders items relative to other
 * slider items. Hair and face items count as equipped through a single IsEquipped flag once any
 * class has equipped them. Other slots are checked per class, keyed by the player's current class.
 * CompareTo puts consumables first, then the player's equipped class, and sorts by equip slot
 * within a class.
 */
using CalvoTra.DuelingBlades.GUIUtility;
using CalvoTra.DuelingBlades.Inn.gui.ActionHandler;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.UnityCommons.Util;

namespace CalvoTra.DuelingBlades.Inn.SliderItems
{
    public class InventoryEquippableItemSliderItem : InventoryItemSliderItem, IClassedItem
    {
        /// <summary>
        /// The same object the base stores as item, kept with its equippable type so slot, template
        /// and equip data can be reached.
        /// </summary>
        private EquippableItem equippableItem;

        public InventoryEquippableItemSliderItem(
            EquippableItem item,
            GamePlayer player,
            InventoryActionHandler inventoryActionHandler) : base(item, player, inventoryActionHandler)
        {
            this.equippableItem = item;
        }

        public override bool MeetsPlayerClassRequirement()
        {
            return this.item.CanUseItem(this.player);
        }

        public override bool IsMatchingPlayerClass()
        {
            PlayerClass itemPlayerClass = this.equippableItem.ItemTemplate.PlayerClass;
            // A strict match on the item's template class. MeetsPlayerClassRequirement instead
            // delegates to CanUseItem.
            return itemPlayerClass == this.player.PlayerCommonData.PlayerClassTemplate.PlayerClass;
        }

        public EquipSlot EquipSlot
        {
            get
            {
                return this.equippableItem.EquipSlot;
            }
        }

        public override string GetRequiredPlayerClassName()
        {
            return StringUtil.FormatFirstUpperCaseOnly(this.equippableItem.ItemTemplate.PlayerClass.ToString());
        }

        public override bool IsItemEquipped()
        {
            // For hair or face with at least one equip entry, the global IsEquipped flag decides
            // regardless of class. Otherwise only the current class's entry counts.
            if ((equippableItem.EquipSlot == EquipSlot.HAIR || equippableItem.EquipSlot == EquipSlot.FACE) && equippableItem.EquippedInfos.Count > 0)
            {
                return equippableItem.IsEquipped;
            }
            return equippableItem.EquippedInfos.ContainsKey(player.PlayerCommonData.PlayerClassTemplate.PlayerClass);
        }

        public override bool IsEquippableItem()
        {
            return true;
        }

        public override string GetIconName()
        {
            return equippableItem.Appearance.ElementName;
        }

        public override bool CanUseItem()
        {
            // An item already equipped for the current class reports false even when the class
            // could use it.
            return !IsItemEquipped() && equippableItem.CanUseItem(player);
        }

        public override bool CanSellItem()
        {
            // Uses the global IsEquipped flag, not the per-class check in IsItemEquipped.
            return !equippableItem.IsEquipped;
        }

        public int GetEquippedClassCount()
        {
            return equippableItem.EquippedInfos.Count;
        }

        public override string GetRequirementsMessage()
        {
            // "Equipped" takes priority over the class label. An empty string means the item is
            // usable.
            if (IsItemEquipped())
            {
                return "Equipped";
            }
            if (!equippableItem.CanUseItem(player))
            {
                return GetRequiredPlayerClassName();
            }
            return string.Empty;
        }

        public override PlayerClass GetClass()
        {
            return equippableItem.ItemTemplate.PlayerClass;
        }

        public override int CompareTo(IClassedItem other)
        {
            var otherItem = other as InventoryEquippableItemSliderItem;
            var otherConsumable = other as InventoryItemSliderItem;

            // A positive result places this item after any consumable.
            if (otherConsumable != null && otherConsumable.IsConsumableItem())
            {
                return 1;
            }

            if (otherItem != null && player.GetEquippedClass() == GetClass() && other.GetClass() == player.GetEquippedClass())
            {
                // If Equipped this Class comes first, also order by slot.
                return GetEquipSlotSort(otherItem);
            }
            else if (otherItem != null && player.GetEquippedClass() != GetClass() && GetClass() != other.GetClass())
            {
                // Neither item belongs to the equipped class here. If the other item does, it goes
                // first; otherwise CheckOwnedClasses decides.
                return other.GetClass() == player.GetEquippedClass() ? 1 : CheckOwnedClasses(this, other);
            }
            else if (otherItem != null && GetClass() == other.GetClass())
            {
                return GetEquipSlotSort(otherItem);
            }
            // Reached when this item is of the equipped class and the other is not, so this goes
            // first. Also reached when the other item is neither equippable nor consumable.
            return -1;
        }

        private int GetEquipSlotSort(InventoryEquippableItemSliderItem equippableItemSliderItem)
        {
            // Difference of the slot enum values; for example slots 2 and 5 give -3, so this item
            // sorts first.
            int slotSort = ((int)equippableItem.EquipSlot) - ((int)equippableItemSliderItem.equippableItem.EquipSlot);
            if (slotSort == 0)
            {
                // Within one slot, an equipped item sorts after an unequipped one. If both or
                // neither are equipped, the result falls through to 0.
                if (equippableItem.IsEquipped && !equippableItemSliderItem.equippableItem.IsEquipped)
                {
                    return 1;
                }
                else if (!equippableItem.IsEquipped && equippableItemSliderItem.equippableItem.IsEquipped)
                {
                    return -1;
                }
            }
            return ((int)equippableItem.EquipSlot) - ((int)equippableItemSliderItem.equippableItem.EquipSlot);

        }
    }
}
