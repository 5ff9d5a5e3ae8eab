/*
 * Maps store product id strings from the iOS and Google Play stores to the shared MobileProductId
 * tiers. Each of the six diamond tiers has one iOS string and one Android string.
 * GetProductByIdStr checks both strings for every tier with exact, case-sensitive string equality.
 * Any other input, null included, falls back to DIAMONDS_20 with a warning. The fields are static
 * and not readonly, so a comparison uses whatever value a field holds at that moment.
 */
using UnityEngine;

namespace CalvoTra.DuelingBlades.Purchase
{
    /// <summary>
    /// Just a simple mapping between ios itunecodes and google play signature
    /// </summary>
    public class MobileProductIdUtil
    {
        #region ITune Connect Product Id Mapping To Game Product Id

        /// <summary>
        /// Matching is case-sensitive, so the casing here must be exact: the 20 id uses lowercase
        /// "diamonds" while the other iOS ids use "Diamonds".
        /// </summary>
        public static string IosDiamonds20PurchaseIdStr = @"com.cylefen.duelingblades.20diamonds";
        public static string IosDiamonds55PurchaseIdStr = @"com.cylefen.duelingblades.55Diamonds";
        public static string IosDiamonds120PurchaseIdStr = @"com.cylefen.duelingblades.120Diamonds";
        public static string IosDiamonds260PurchaseIdStr = @"com.cylefen.duelingblades.260Diamonds";
        public static string IosDiamonds700PurchaseIdStr = @"com.cylefen.duelingblades.700Diamonds";
        public static string IosDiamonds1600PurchaseIdStr = @"com.cylefen.duelingblades.1600Diamonds";

        #endregion

        #region Google Play Connect

        /// <summary>
        /// These Android ids are also the keys of GooglePurchaseService's price table, so changing
        /// one here changes that lookup too.
        /// </summary>
        public static string AndroidDiamonds20PurchaseIdStr = @"com.dranonex.duelingblades.gp.20diamonds";
        public static string AndroidDiamonds55PurchaseIdStr = @"com.dranonex.duelingblades.gp.55diamonds";
        public static string AndroidDiamonds120PurchaseIdStr = @"com.dranonex.duelingblades.gp.120diamonds";
        public static string AndroidDiamonds260PurchaseIdStr = @"com.dranonex.duelingblades.gp.260diamonds";
        public static string AndroidDiamonds700PurchaseIdStr = @"com.dranonex.duelingblades.gp.700diamonds";
        public static string AndroidDiamonds1600PurchaseIdStr = @"com.dranonex.duelingblades.gp.1600diamonds";

        #endregion

        /// <summary>
        /// Tests the tiers from smallest to largest and returns the first tier where either the iOS
        /// or the Android string matches. For example, "com.dranonex.duelingblades.gp.700diamonds"
        /// gives DIAMONDS_700, and the iOS string with different casing matches nothing.
        /// </summary>
        public static MobileProductId GetProductByIdStr(string productIdStr)
        {
            MobileProductId mobileProductId;

            if (productIdStr == IosDiamonds20PurchaseIdStr ||
                productIdStr == AndroidDiamonds20PurchaseIdStr)
            {
                mobileProductId = MobileProductId.DIAMONDS_20;
            }
            else if (productIdStr == IosDiamonds55PurchaseIdStr ||
                     productIdStr == AndroidDiamonds55PurchaseIdStr)
            {
                mobileProductId = MobileProductId.DIAMONDS_55;
            }
            else if (productIdStr == IosDiamonds120PurchaseIdStr ||
                     productIdStr == AndroidDiamonds120PurchaseIdStr)
            {
                mobileProductId = MobileProductId.DIAMONDS_120;
            }
            else if (productIdStr == IosDiamonds260PurchaseIdStr ||
                     productIdStr == AndroidDiamonds260PurchaseIdStr)
            {
                mobileProductId = MobileProductId.DIAMONDS_260;
            }
            else if (productIdStr == IosDiamonds700PurchaseIdStr ||
                     productIdStr == AndroidDiamonds700PurchaseIdStr)
            {
                mobileProductId = MobileProductId.DIAMONDS_700;
            }
            else if (productIdStr == IosDiamonds1600PurchaseIdStr ||
                     productIdStr == AndroidDiamonds1600PurchaseIdStr)
            {
                mobileProductId = MobileProductId.DIAMONDS_1600;
            }
            else
            {
                //Just grab the first one on the list
                mobileProductId = MobileProductId.DIAMONDS_20;

                // The caller still gets DIAMONDS_20, so an unknown id is treated as the smallest
                // pack and no error is raised.
                Debug.LogWarning("Unhandled product id " + productIdStr + "for Android or Ios StoreProductId!!!");
            }

            return mobileProductId;
        }
    }
}
