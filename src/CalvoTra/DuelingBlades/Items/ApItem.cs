/*
 * Defines a consumable that adds a fixed amount of AP, and its template. The template's
 * HasRequirements is always true, and it logs purchases as a consumable of type ADD_AP.
 */
using CalvoTra.DuelingBlades.Player;
using CalvoTra.UnityCommons.Analytics;

namespace CalvoTra.DuelingBlades.Items
{
    public class ApItem : ItemImpl<ApItemTemplate>
    {
        public ApItem(long uniqueId, int count, ApItemTemplate apItemTemplate) : base(uniqueId, count, apItemTemplate)
        {
            
        }
        
        public override bool CanUseItem(GamePlayer player)
        {
            return true;
        }

        /// <summary>
        /// Adds AddAmount to the player's Ap, then removes one of this item from the inventory;
        /// e.g. Ap 10 with AddAmount 5 becomes 15.
        /// </summary>
        public override void UseItem(GamePlayer gamePlayer)
        {
            gamePlayer.PlayerCommonData.Ap += this.ItemTemplate.AddAmount;
            gamePlayer.PlayerInventory.RemoveItemAmount(this, 1);
        }
    }
    
    public class ApItemTemplate : ItemTemplate
    {
        public readonly int AddAmount;

        public ApItemTemplate(int itemId, string name, string description, int buyPrice, int sellPrice, int fbPrice,
            RareType rareType, int addAmount, ItemType itemType) : base(itemId, name, description, buyPrice, sellPrice, fbPrice, rareType, itemType)
        {
            this.AddAmount = addAmount;
        }

        public override bool HasRequirements(GamePlayer player)
        {
            return true;
        }

        public override void LogItemPurchase(AnalyticsService analyticService, int currentLevel, string currency,
            int price)
        {
            // Logs ADD_AP as the type whatever ItemType the template was built with.
            analyticService.LogItemPurchase(ItemLogType.CONSUMABLE.ToString(), ItemType.ADD_AP.ToString(), Name,
                currentLevel, currency, price);
        }
    }
}
