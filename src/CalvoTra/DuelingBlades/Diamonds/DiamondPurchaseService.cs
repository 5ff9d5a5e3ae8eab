/*
 * RequestPurchase takes a commodity id and returns a bool; PurchaseFinalized pairs that id with a
 * BuyWithDiamondsResult, the same pair OnPurchaseFinalized carries.
 */
using System;

namespace CalvoTra.DuelingBlades.Diamonds
{
    public interface DiamondPurchaseService
    {
        event Action<string, BuyWithDiamondsResult> OnPurchaseFinalized;

        bool RequestPurchase(string commodityId);
        void PurchaseFinalized(string commodityId, BuyWithDiamondsResult result);
    }

    public enum BuyWithDiamondsResult
    {
        INCORRECT_COMMODITY, NOT_ENOUGHT_DIAMONDS, SUCCESS, ERROR
    }
}
