/*
 * Builds items from packet ItemInfo or from raw ids: equippable items with an appearance id,
 * regular items, and emulated equippables that take no unique id and no count.
 */
using System;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Items.PacketData;
using CalvoTra.DuelingBlades.Player.Creation;

namespace CalvoTra.DuelingBlades.Player.Items
{
    using Item = CalvoTra.DuelingBlades.Items.Item;
    public interface ItemFactory
    {
        Item CreateItem(ItemInfo itemInfo);

		EquippableItem CreateEquippableItem(Int64 itemUid, Int32 itemId, Int32 count, Int32 appearanceId);

        Item CreateRegularItem(Int64 itemUid, Int32 itemId, Int32 count);

		EmulatedEquipableItem CreateEmulatedEquippableItem(int itemId, int appearanceId);
    }
}
