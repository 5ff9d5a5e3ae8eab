/*
 * Popup button that buys a diamond pack with real money through the mobile purchase service. On
 * click it closes the popup and starts a store purchase, using a product id chosen from the button
 * id. Two lookup tables map the six pack ids to store product ids, one for iOS and one for
 * Android, and HandleEvent takes the Android one.
 */
using CalvoTra.DuelingBlades.Purchase;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.PlayerCreate;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Popup_Window.Options.Buttons {
	public class BuyDiamondOption: ButtonOption {
		
		private readonly PopupService popupService = DuelingBladesInjector.PopupService;
		private readonly MobilePurchaseService purchaseService = DuelingBladesInjector.MobilePurchaseService;
		
		public BuyDiamondOption(ButtonOptionType optionType)
		:base(optionType){
		}

		public override void HandleEvent() {
			popupService.CloseDisplayedPopup();
			// The purchase runs inside the purchase service, and this button neither waits for its
			// result nor handles it.
			purchaseService.PurchaseItem(GetAndroidPurchaseId());
		}

		#region Iap
		/// <summary>
		/// Maps each of the six diamond-pack ids to its iOS product id from MobileProductIdUtil.
		/// Any other id logs an error and returns an empty string.
		/// </summary>
		private string GetIosPurchaseId() {
			string productId;
			switch( Id ) {
				case ButtonOptionType.PURCHASE_20_DIAMOND: productId = MobileProductIdUtil.IosDiamonds20PurchaseIdStr; break;
				case ButtonOptionType.PURCHASE_55_DIAMOND: productId = MobileProductIdUtil.IosDiamonds55PurchaseIdStr; break;
				case ButtonOptionType.PURCHASE_120_DIAMOND: productId = MobileProductIdUtil.IosDiamonds120PurchaseIdStr; break;
				case ButtonOptionType.PURCHASE_260_DIAMOND: productId = MobileProductIdUtil.IosDiamonds260PurchaseIdStr; break;
				case ButtonOptionType.PURCHASE_700_DIAMOND: productId = MobileProductIdUtil.IosDiamonds700PurchaseIdStr; break;
				case ButtonOptionType.PURCHASE_1600_DIAMOND: productId = MobileProductIdUtil.IosDiamonds1600PurchaseIdStr; break;
				default:
					productId = string.Empty;
					Debug.LogError("Unhandled Ios Purchase Id has been called " + Id);
					break;
			}
			return productId;
		}

		/// <summary>
		/// Same mapping as GetIosPurchaseId, but for Android product ids. An id that is not a
		/// diamond pack, such as CLOSE_POPUP, logs an error and returns an empty string.
		/// </summary>
		private string GetAndroidPurchaseId() {
			string productId;
			switch( Id ) {
				case ButtonOptionType.PURCHASE_20_DIAMOND: productId = MobileProductIdUtil.AndroidDiamonds20PurchaseIdStr; break;
				case ButtonOptionType.PURCHASE_55_DIAMOND: productId = MobileProductIdUtil.AndroidDiamonds55PurchaseIdStr; break;
				case ButtonOptionType.PURCHASE_120_DIAMOND: productId = MobileProductIdUtil.AndroidDiamonds120PurchaseIdStr; break;
				case ButtonOptionType.PURCHASE_260_DIAMOND: productId = MobileProductIdUtil.AndroidDiamonds260PurchaseIdStr; break;
				case ButtonOptionType.PURCHASE_700_DIAMOND: productId = MobileProductIdUtil.AndroidDiamonds700PurchaseIdStr; break;
				case ButtonOptionType.PURCHASE_1600_DIAMOND: productId = MobileProductIdUtil.AndroidDiamonds1600PurchaseIdStr; break;
				default:
					productId = string.Empty;
					Debug.LogError("Unhandled Android Purchase Id has been called " + Id);
					break;
			}
			return productId;
		}
		#endregion
	}
}
