/*
 * Holds item effects: starts a batch from packet effect data, adds one from a duration template
 * and start time, looks one up by ItemType and exposes all of them.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Items.PacketData;

namespace CalvoTra.DuelingBlades.Player.Items
{
    public interface ItemEffectsService
    {
        void StartItemEffects(ItemEffectData[] itemEffectData);

        void AddItemEffect(DurationItemTemplate durationItemTemplate, long startTime);

        ItemEffect GetItemEffect(ItemType itemType);

        ICollection<ItemEffect> ItemEffects { get; }
    }
}
