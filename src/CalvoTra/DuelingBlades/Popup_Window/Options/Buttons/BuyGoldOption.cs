/*
 * Popup button that buys a gold pack with diamonds, following the same flow as the AP button. The
 * button id gives an item id, and the item id gives a config cost key. The player's diamonds then
 * decide between starting the server purchase, with an analytics entry, and opening the
 * buy-diamond popup.
 */
using UnityEngine;
using CalvoTra.DuelingBlades.Diamonds;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.UnityCommons.Analytics;
using CalvoTra.UnityCommons.Util;
using CalvoTra.DuelingBlades.Inn;
using CalvoTra.DuelingBlades.Facebook;

namespace CalvoTra.DuelingBlades.Popup_Window.Options.Buttons {
	public class BuyGoldOption:ButtonOption {
		
		private readonly PlatformService platformService;

		private DiamondPurchaseService diamondPurchaseService = DuelingBladesInjector.DiamondPurchaseService;
		private PopupService popupService = DuelingBladesInjector.PopupService;
		private PlayerService playerService = DuelingBladesInjector.PlayerService;
		private AnalyticsService analyticsService = DuelingBladesInjector.AnalyticsService;

		/// <summary>
		/// On the FRIENDSTER platform the amount shown on the button is multiplied by
		/// ItemTemplate.FRIENDSTER_CREDIT_MULTIPLIER, and elsewhere it is shown as given. This
		/// changes only the text; the diamonds charged in HandleEvent come from config.
		/// </summary>
		public BuyGoldOption(ButtonOptionType optionType, int goldAmount, PlatformService platformService)
		: base(optionType, TextOptionType.BUY_OPTION_NAME,
          	(PlatformService.platformType == PlatformType.FRIENDSTER ? 
      			goldAmount * ItemTemplate.FRIENDSTER_CREDIT_MULTIPLIER : goldAmount).ToString()){
			this.platformService = platformService;
		}

		private static readonly string FB_4000_GOLD_ID = "gold_4000";
		private static readonly string FB_8400_GOLD_ID = "gold_8400";
		private static readonly string FB_23000_GOLD_ID = "gold_23000";
		private static readonly string FB_48000_GOLD_ID = "gold_48000";

		public override void HandleEvent() {
			
			popupService.CloseDisplayedPopup();
			var itemId = getItemId();
			// For example, "gold_8400" becomes "GOLD_8400_COST".
			var configParam = DiamondOptionHelper.ItemIdToConfigParam(itemId);
			var itemCost = GameConfig.GetIntParam(configParam);
			if(playerService.ActivePlayer.PlayerCommonData.Diamonds >= itemCost) {
				// getItemId is called a second time here. It depends only on Id, so it returns the
				// same value as itemId.
				DiamondOptionHelper.HandleDiamondPurchaseEvent(getItemId());
				analyticsService.LogItemPurchase("DIAMOND_PURCHASE", "GOLD", itemId, playerService.ActivePlayer.PlayerCommonData.Level, PurchaseType.DIAMONDS.ToString(), itemCost);
			} else {
				popupService.DisplayBuyDiamond("BUY_GOLD_POPUP");
			}
		}

		private string getItemId() {
			string id;
			switch( Id ) {
				case ButtonOptionType.PURCHASE_4000_GOLD: 
					id = FB_4000_GOLD_ID; 
					break;
				case ButtonOptionType.PURCHASE_8400_GOLD: 
					id = FB_8400_GOLD_ID; 
					break;
				case ButtonOptionType.PURCHASE_23000_GOLD: 
					id = FB_23000_GOLD_ID; 
					break;
				case ButtonOptionType.PURCHASE_48000_GOLD: 
					id = FB_48000_GOLD_ID;
					break;
				default: 
					id = string.Empty;
					Debug.LogError("Unhandled Id has been called " + Id); 
					break;
			}
			return id;
		}
	}
}
