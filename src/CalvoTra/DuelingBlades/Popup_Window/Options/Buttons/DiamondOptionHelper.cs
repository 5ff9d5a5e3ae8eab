/*
 * Shared helpers for buttons that spend diamonds. One turns an item id into its cost config key.
 * The other sends a purchase request and shows a blocking message until the diamond purchase
 * service raises OnPurchaseFinalized; the handler then removes itself, closes the message and
 * reacts to the result.
 */
using UnityEngine;
using CalvoTra.DuelingBlades.Diamonds;
using CalvoTra.DuelingBlades.Injection;

namespace CalvoTra.DuelingBlades.Popup_Window.Options.Buttons {
	internal static class DiamondOptionHelper {
		private static string MSG_PURCHASING = "Processing purchase request...";

		public static string ItemIdToConfigParam (string itemId) {
			return itemId.ToUpper() + "_COST";
		}

		public static void HandleDiamondPurchaseEvent(string serverMessage) {
			var diamondPurchaseService = DuelingBladesInjector.DiamondPurchaseService;
			var popupService = DuelingBladesInjector.PopupService;
			
			// The handler is attached before the request is sent and removes itself when it runs,
			// so each purchase attaches it once more.
			diamondPurchaseService.OnPurchaseFinalized+=OnDiamondPurchaseRecieved;
			diamondPurchaseService.RequestPurchase(serverMessage);
			popupService.DisplayBlockingMessage (MSG_PURCHASING);
		}

		private static void OnDiamondPurchaseRecieved(string str, BuyWithDiamondsResult result) {var diamondPurchaseService = DuelingBladesInjector.DiamondPurchaseService;
			var popupService = DuelingBladesInjector.PopupService;
			
			popupService.CloseDisplayedPopup();
			diamondPurchaseService.OnPurchaseFinalized-=OnDiamondPurchaseRecieved;
			// SUCCESS needs no popup, since the blocking message is already closed. A shortage
			// opens the buy-diamond popup, and any other result logs the result and shows a
			// generic error.
			switch( result ) {
				case BuyWithDiamondsResult.SUCCESS: break;
				case BuyWithDiamondsResult.NOT_ENOUGHT_DIAMONDS:
					Debug.LogError("NOT_ENOUGH_DIAMONDS result recieved in the OnDiamondPurchaseRecieved event handler.");
					popupService.DisplayBuyDiamond(str);
				break;
				default: 
				{
					Debug.LogError("Error purchasing skill slot. " + result.ToString());
					popupService.DisplayError("Error occured during transaction, please try again.");
					break;
				}
			}
		}
	}
}
