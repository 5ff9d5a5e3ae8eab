/*
 * Abstract template for items whose effect lasts DurationHours, with HasRequirements always true.
 * InventoryItemSliderItem refuses to use one while an effect of its ItemType is active.
 */
using CalvoTra.DuelingBlades.Player;
using CalvoTra.UnityCommons.Analytics;

namespace CalvoTra.DuelingBlades.Items
{
    public abstract class DurationItemTemplate : ItemTemplate
    {
        public readonly float DurationHours;

        protected DurationItemTemplate(int itemId, string name, string description, int buyPrice, int sellPrice, int fbPrice, RareType rareType,
            ItemType itemType, float durationHours)
            : base(itemId, name, description, buyPrice, sellPrice, fbPrice, rareType, itemType)
        {
            DurationHours = durationHours;
        }

        public override bool HasRequirements(GamePlayer player)
        {
            return true;
        }
    }
}
