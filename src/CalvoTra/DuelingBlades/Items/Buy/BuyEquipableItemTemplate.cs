/*
 * Shop offer for an equippable item. Prices come from the emulated item's EquippableItemTemplate,
 * and the emulated item itself is kept for slot and appearance filtering.
 */
using CalvoTra.DuelingBlades.Player.Creation;

namespace CalvoTra.DuelingBlades.Items.Buy
{
    public class BuyEquipableItemTemplate : BuyItemTemplate
    {
        public readonly EmulatedEquipableItem EmulatedEquippableItem;

        public BuyEquipableItemTemplate(int id, EmulatedEquipableItem emulatedEquippableItem)
            : base(id, emulatedEquippableItem.EquippableItemTemplate)
        {
            EmulatedEquippableItem = emulatedEquippableItem;
        }
    }
}
