/*
 * Describes an XP bonus consumable, made of the shared duration template data plus an integer
 * multiplier. It places no requirements on the player, and its purchases are logged to analytics
 * as a consumable of the XP bonus type.
 */
using CalvoTra.UnityCommons.Analytics;
using CalvoTra.DuelingBlades.Player;

namespace  CalvoTra.DuelingBlades.Items {
    
    ////////////////////////////////////////////////////////////////////////
    //
    // Xp Bonus ItemTemplate
    //
    ////////////////////////////////////////////////////////////////////////
    public class XpBonusItemTemplate : DurationItemTemplate {

        /// <summary>
        /// Set once by the constructor and read-only after that; nothing in this class applies it.
        /// </summary>
        public readonly int Multiplier;

        ////////////////////////////////////////////////////////////////////////
        // Constructor
        ////////////////////////////////////////////////////////////////////////
        public XpBonusItemTemplate(int itemId, string name, string description, int buyPrice,
                                    int sellPrice, int fbPrice, RareType rareType, ItemType itemType,
                                    float durationHours, int multiplier)
            : base(itemId, name, description, buyPrice, sellPrice, fbPrice, rareType, itemType, durationHours) {

            this.Multiplier = multiplier;
        }

        ////////////////////////////////////////////////////////////////////////
        // HasRequirements
        ////////////////////////////////////////////////////////////////////////
        override public bool HasRequirements(GamePlayer player) {
            // Every player passes this check, whatever their level, class or state.
            return true;
        }

        ////////////////////////////////////////////////////////////////////////
        // LogItemPurchase 
        ////////////////////////////////////////////////////////////////////////        
        public override void LogItemPurchase(AnalyticsService analyticService,
            int currentLevel, string currency, int price) {

            // Category and type are fixed to CONSUMABLE and XP_BONUS rather than taken from the
            // itemType given to the constructor; the template name and the caller's level,
            // currency and price follow.
            analyticService.LogItemPurchase(ItemLogType.CONSUMABLE.ToString(),
                ItemType.XP_BONUS.ToString(),
                this.Name, 
                currentLevel,
                currency,
                price);
        }
    }
}
