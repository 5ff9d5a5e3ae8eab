/*
 * Popup button with the EARN_DIAMONDS id. It closes the displayed popup and then opens the offer
 * wall through the SWavesUnity singleton. The popup service and the mobile purchase service are
 * both taken from the injector.
 */
using CalvoTra.DuelingBlades.Purchase;
using CalvoTra.DuelingBlades.Injection;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Popup_Window.Options.Buttons {
	public class EarnDiamondOption : ButtonOption {
		
		private readonly PopupService popupService = DuelingBladesInjector.PopupService;
		private readonly MobilePurchaseService iosPurchaseService = DuelingBladesInjector.MobilePurchaseService;
		
		public EarnDiamondOption(ButtonOptionType optionType)
		:base(ButtonOptionType.EARN_DIAMONDS){
		}

		public override void HandleEvent() {
			popupService.CloseDisplayedPopup();
			SWavesUnity.Instance.ShowOfferWall();
		}

		#region Iap
		/// <summary>
		/// Maps each of the six diamond-pack ids to its iOS product id from MobileProductIdUtil.
		/// Any other id, EARN_DIAMONDS included, logs an error and returns an empty string.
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
		#endregion
	}
}
