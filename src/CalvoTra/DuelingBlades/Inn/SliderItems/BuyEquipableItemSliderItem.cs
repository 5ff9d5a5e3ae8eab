/*
 * Slider entry for a purchasable equippable item, built on BuyItemSliderItem. The required class
 * comes from the emulated item's template, and ownership is checked by item id together with
 * appearance id. Each buy button is disabled once that exact item and appearance is owned.
 * CompareTo puts items of the player's equipped class first and orders face and hair items by
 * equip slot. Remaining ties are settled by price or by the base class ordering.
 */
using System;
using CalvoTra.DuelingBlades.Inn.gui.ActionHandler;
using CalvoTra.DuelingBlades.Items.Buy;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.DuelingBlades.Player.Items;

namespace CalvoTra.DuelingBlades.Inn.SliderItems
{
    public class BuyEquipableItemSliderItem : BuyItemSliderItem
    {
        private BuyEquipableItemTemplate buyEquipableItemTemplate;

        private UnityEngine.Texture2D cachedIconTexture;

        public BuyEquipableItemSliderItem(GamePlayer player, BuyItemActionHandler buyItemActionHandler, BuyEquipableItemTemplate buyEquipableItemTemplate)
            : base(player, buyItemActionHandler, buyEquipableItemTemplate)
        {
            this.buyEquipableItemTemplate = buyEquipableItemTemplate;
        }

        public override string GetRequiredClassDisplayedName()
        {
            PlayerClass requiredClass = buyEquipableItemTemplate.EmulatedEquippableItem.EquippableItemTemplate.PlayerClass;
            return PlayerClassUtil.GetDisplayedName(requiredClass);
        }

        public override bool MeetsClassRequirements()
        {
            // The check is delegated to the item template, which is given the player.
            return buyEquipableItemTemplate.Template.HasRequirements(player);
        }

        public EmulatedEquipableItem GetEmulatedEquipableItem()
        {
            return buyEquipableItemTemplate.EmulatedEquippableItem;
        }

        public override bool AlreadyOwnsItem()
        {
            int itemId = buyEquipableItemTemplate.Template.ItemId;
            int appearanceId = buyEquipableItemTemplate.EmulatedEquippableItem.Appearance.Id;
            // Both ids must match, so the same item in a different appearance can still be bought.
            return player.PlayerInventory.HasEquippableItem(itemId, appearanceId);
        }

        public override string GetIconName()
        {
            // Uses the appearance's element name instead of the name-based string built by the
            // base class.
            return buyEquipableItemTemplate.EmulatedEquippableItem.Appearance.ElementName;
        }

        public override bool IsBuyWithCreditsButtonActive()
        {
            // Ownership is checked first. The base check then adds the class requirement, and for
            // gold and diamonds also the balance or config flag.
            return !AlreadyOwnsItem()
                && base.IsBuyWithCreditsButtonActive();
        }

        public override bool IsBuyWithGoldButtonActive()
        {
            return !AlreadyOwnsItem()
                && base.IsBuyWithGoldButtonActive();
        }

        public override bool IsBuyWithDiamondsButtonActive()
        {
            return !AlreadyOwnsItem()
                && base.IsBuyWithDiamondsButtonActive();
        }

        // Putting items into classes...
        public override int CompareTo(IClassedItem obj)
        {
            // obj must not be null, because GetClass is called on it.
            bool classRequiresMatch = GetClass() == obj.GetClass();

            // This is null when obj is a different slider type, and MeetsHairFaceReq then returns
            // 0.
            BuyEquipableItemSliderItem equipableItemSlider = obj as BuyEquipableItemSliderItem;
          
            // Four cases. If both items are in the equipped class, the order is by face/hair slot,
            // then price. If only this item is, it gets -1; if only obj is, it gets 1. If neither
            // is, the order is by face/hair slot, then the base class ordering.
            if (player.GetEquippedClass() == GetClass())
            {                
                if (classRequiresMatch)
                {
                    int val = MeetsHairFaceReq(equipableItemSlider);
                    if(val == 0)
                    {
                        // The cast selects the price overload instead of calling this method
                        // again.
                        return CompareTo((IPricedItem)obj);
                    }
                    else
                    {
                        return val;
                    }
                }
                else
                {           
                    return -1;
                }
            }
            //equipped class doesn't match
            else if (player.GetEquippedClass() == obj.GetClass() && !classRequiresMatch)
            {
                return 1;
            }
            
            //default...
            int val2 = MeetsHairFaceReq(equipableItemSlider);
            if (val2 == 0)
            {
                // A base call, so the BuyItemSliderItem class-grouping CompareTo runs rather than
                // this override.
                return base.CompareTo(obj);
            }
            else
            {
                return val2;
            }
        }

        private int MeetsHairFaceReq(BuyEquipableItemSliderItem equipableItemSlider)
        {
            if (equipableItemSlider != null && IsFaceOrHairItem() && equipableItemSlider.IsFaceOrHairItem())
            {
                EquipSlot thisEqSlot = buyEquipableItemTemplate.EmulatedEquippableItem.EquipSlot;
                EquipSlot otherEqSlot = equipableItemSlider.buyEquipableItemTemplate.EmulatedEquippableItem.EquipSlot;

                // Applies only when both items are face or hair. Two items in the same slot give
                // 0, and the caller then falls back to the next rule.
                return (int)thisEqSlot - (int)otherEqSlot;
            }
            return 0;
        }
        private bool IsFaceOrHairItem()
        {
            return buyEquipableItemTemplate.EmulatedEquippableItem.EquipSlot == EquipSlot.FACE || 
                buyEquipableItemTemplate.EmulatedEquippableItem.EquipSlot == EquipSlot.HAIR;
        }
    }
}
