/*
 * Popup button that buys an AP pack with diamonds. The button id gives an item id, and the item id
 * gives a config key whose integer value is the diamond cost. The player's diamonds are compared
 * with that cost: with enough, the helper starts the server purchase and an analytics entry is
 * logged, and otherwise the buy-diamond popup opens. The cost passed to the constructor is used
 * only as button text.
 */
using UnityEngine;
using CalvoTra.DuelingBlades.Diamonds;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.UnityCommons.Analytics;
using CalvoTra.DuelingBlades.Inn;
using CalvoTra.DuelingBlades.Facebook;

namespace CalvoTra.DuelingBlades.Popup_Window.Options.Buttons {
	public class BuyApOption:ButtonOption {
		
		private readonly PlatformService platformService;

		private DiamondPurchaseService diamondPurchaseService = DuelingBladesInjector.DiamondPurchaseService;
		private PopupService popupService = DuelingBladesInjector.PopupService;
		private PlayerService playerService = DuelingBladesInjector.PlayerService;
		private AnalyticsService analyticsService = DuelingBladesInjector.AnalyticsService;

		public BuyApOption(ButtonOptionType optionType, int cost, PlatformService platformService)
			: base(optionType, TextOptionType.BUY_OPTION_NAME, cost.ToString()) {
			this.platformService = platformService;
		}

		private static readonly string FB_10_AP_ID = "ap_10";
		private static readonly string FB_55_AP_ID = "ap_55";
		private static readonly string FB_120_AP_ID = "ap_120";
		private static readonly string FB_260_AP_ID = "ap_260";

		public override void HandleEvent() {
			
			popupService.CloseDisplayedPopup();
			string itemId = getItemId();
			// For example, "ap_55" becomes the config key "AP_55_COST".
			string configParam = DiamondOptionHelper.ItemIdToConfigParam(itemId);
			var itemCost = GameConfig.GetIntParam(configParam);
			
			// This check is made on the client. The server's answer is handled in
			// DiamondOptionHelper, which opens the buy-diamond popup again if the server reports
			// too few diamonds.
			if (playerService.ActivePlayer.PlayerCommonData.Diamonds >= itemCost) {
				DiamondOptionHelper.HandleDiamondPurchaseEvent(getItemId());
				analyticsService.LogItemPurchase("DIAMOND_PURCHASE", "AP", itemId, playerService.ActivePlayer.PlayerCommonData.Level, PurchaseType.DIAMONDS.ToString(), itemCost);
			} else {
				popupService.DisplayBuyDiamond("BUY_AP_POPUP");
			}
		}

		private string getItemId() {
			string id;
			switch (Id) {
				case ButtonOptionType.PURCHASE_10_AP: 
					id = FB_10_AP_ID; 
					break;
				case ButtonOptionType.PURCHASE_55_AP: 
					id = FB_55_AP_ID; 
					break;
				case ButtonOptionType.PURCHASE_120_AP: 
					id = FB_120_AP_ID;
					break;
				case ButtonOptionType.PURCHASE_260_AP: 
					id = FB_260_AP_ID;
					break;
				// Ids outside the four AP packs are logged as errors and give an empty item id.
				default: 
					id = string.Empty;
					Debug.LogError("Unhandled Ap Fb Id has been called " + Id);
					break;
			}
			return id;
		}
	}
}
