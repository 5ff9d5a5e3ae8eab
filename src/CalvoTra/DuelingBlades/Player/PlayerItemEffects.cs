/*
 * Keeps at most one effect per item type; the map reference is fixed, but its entries can change.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Items;

namespace CalvoTra.DuelingBlades.Player
{
    public class PlayerItemEffects
    {
        public readonly Dictionary<ItemType, ItemEffect> Effects = new Dictionary<ItemType, ItemEffect>();
    }
}
