/*
 * Runs the shop purchase flow. A gold or diamond purchase opens a confirmation popup whose OK
 * button (BuyItemButtonOption) sends the buy request to the server, and a per-request
 * BuyItemHandler receives the result. The shared flag waitingForBuyResponse is set by the button
 * and cleared by the handler, and while it is set, new purchases are refused. On success the
 * handler logs analytics and posts an Open Graph purchase action, then reports the outcome to an
 * optional callback. Credit purchases skip the server and go to the platform store under a mapped
 * product id, but only when a config flag allows it.
 */
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Facebook.OpenGraph;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Items.Buy;
using CalvoTra.DuelingBlades.Network.ResponseService;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Popup_Window.Options;
using CalvoTra.UnityCommons.Analytics;
using System;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.DuelingBlades.Popup_Window;

namespace CalvoTra.DuelingBlades.Inn.gui.ActionHandler
{
	public class BuyItemActionHandler
	{
		private readonly IServerConnectionService serverConnectionService;
		private readonly ItemService itemService;
		private readonly PopupService popupService;
		private readonly PlatformService platformService;
		internal readonly AnalyticsService analyticsService;
		/// <summary>
		/// Set to true just before the buy request is sent and set back to false as soon as any
		/// response arrives. While it is true, the BuyItemWith* methods show no popup and the OK
		/// button sends nothing.
		/// </summary>
		internal bool waitingForBuyResponse;
		public readonly CharactersDataContainer charactersDataContainer;
	
		public BuyItemActionHandler (IServerConnectionService serverConnectionService, PopupService popupService, PlatformService platformService, AnalyticsService analyticsService, CharactersDataContainer charactersDataContainer)
		{
			this.serverConnectionService = serverConnectionService;
			this.popupService = popupService;
			this.platformService = platformService;
			this.analyticsService = analyticsService;
			this.charactersDataContainer = charactersDataContainer;
		}
	
		/// <summary>
		/// Read on every call, so each confirmation popup captures whichever player is active at
		/// the moment it is opened.
		/// </summary>
		internal GamePlayer GamePlayer {
			get { return charactersDataContainer.ActivePlayer; }
		}
	
		public void BuyGold ()
		{
			popupService.DisplayBuyGold ();
		}
	
		public void BuyDiamonds ()
		{
			popupService.DisplayBuyDiamond ("ITEM_PURCHASE");
		}
	
		/// <summary>
		/// Gold purchase with no callback, so the caller gets no report of the result.
		/// </summary>
		public void BuyItemWithGold (BuyItemTemplate itemTemplate)
		{
			if (!waitingForBuyResponse) {
				popupService.ConfirmShopPurchaseGold (itemTemplate.Template.Name, itemTemplate.Template.Description, itemTemplate.GoldCost, new BuyItemButtonOption (serverConnectionService, popupService, itemTemplate, GamePlayer, this, false));
			}
		}
	
		/// <summary>
		/// The callback is passed through to BuyItemHandler and receives true only on
		/// ResponseResult.SUCCESS.
		/// </summary>
		public void BuyItemWithGold (BuyItemTemplate itemTemplate, Action<bool> callBack)
		{
			if (!waitingForBuyResponse) {
				popupService.ConfirmShopPurchaseGold (itemTemplate.Template.Name, itemTemplate.Template.Description, itemTemplate.GoldCost, new BuyItemButtonOption (serverConnectionService, popupService, itemTemplate, GamePlayer, this, false, callBack));
			}
		}
	
		/// <summary>
		/// Passes buyWithDiamonds = true, so the server request is flagged as a diamond purchase
		/// and DiamondsCost becomes the cost logged on success.
		/// </summary>
		public void BuyItemWithDiamonds (BuyItemTemplate itemTemplate, Action<bool> callBack)
		{
			if (!waitingForBuyResponse) {
				popupService.ConfirmShopPurchaseDiamond (itemTemplate.Template.Name, itemTemplate.Template.Description, itemTemplate.DiamondsCost, new BuyItemButtonOption (serverConnectionService, popupService, itemTemplate, GamePlayer, this, true, callBack));
			}
		}

		public void BuyItemWithCredits (BuyItemTemplate itemTemplate)
		{
			// Equipable templates are identified by their emulated item's appearance id rather
			// than the template id. This id only matters when the product id falls to the default
			// case below.
			int uniqueItemId = (itemTemplate is BuyEquipableItemTemplate ? ((BuyEquipableItemTemplate)itemTemplate).EmulatedEquippableItem.Appearance.Id : itemTemplate.Id);

            handledBuyPlatformItem(itemTemplate, uniqueItemId);
		}

        private void handledBuyPlatformItem(BuyItemTemplate buyItemTemplate, int uniqueId)
        {
            // When the flag is off the call does nothing and the caller gets no feedback.
            if (GameConfig.GetBoolParam("FACEBOOK_ITEMS_ENABLED"))
            {
                string productId;
                // Four fixed template item ids map to fixed product ids. Any other id builds the
                // product id from uniqueId, so uniqueId 57 gives "fb_item_57".
                switch (buyItemTemplate.Template.ItemId)
                {
                    case 100001:
                        productId = "fb_ap_10";
                        break;
                    case 100002:
                        productId = "fb_ap_55";
                        break;
                    case 100003:
                        productId = "fb_ap_120";
                        break;
                    case 100004:
                        productId = "fb_ap_260";
                        break;
                    default:
                        productId = "fb_item_" + uniqueId;
                        break;
                }

                platformService.BuyItem(productId);
            }
        }
	
		/// <summary>
		/// OK button of the confirmation popup. It holds everything needed to send the request and
		/// to build the response handler at click time.
		/// </summary>
		class BuyItemButtonOption  : ButtonOption
		{
			private readonly IServerConnectionService serverConnectionService;
			private readonly BuyItemTemplate buyItemTemplate;
			private readonly GamePlayer gamePlayer;
			private readonly BuyItemActionHandler buyItemActionHandler;
			private readonly Action<bool> callBack;
			private readonly bool buyWithDiamonds;
			private PopupService popupService;
	
			/// <summary>
			/// Same as the full constructor, with no callback.
			/// </summary>
			public BuyItemButtonOption (IServerConnectionService serverConnectionService, PopupService popupService, BuyItemTemplate buyItemTemplate, GamePlayer gamePlayer, BuyItemActionHandler buyItemActionHandler, bool buyWithDiamonds):this(serverConnectionService, popupService, buyItemTemplate, gamePlayer, buyItemActionHandler, buyWithDiamonds, null){}
	
			public BuyItemButtonOption (IServerConnectionService serverConnectionService, PopupService popupService, BuyItemTemplate buyItemTemplate, GamePlayer gamePlayer, BuyItemActionHandler buyItemActionHandler, bool buyWithDiamonds, Action<bool> _callBack)
				: base(ButtonOptionType.OK)
			{
				this.serverConnectionService = serverConnectionService;
				this.gamePlayer = gamePlayer;
				this.buyItemTemplate = buyItemTemplate;
				this.buyItemActionHandler = buyItemActionHandler;
				this.callBack = _callBack;
				this.buyWithDiamonds = buyWithDiamonds;
				this.popupService = popupService;
			}
	
			public override void HandleEvent()
			{
				// The popup closes first, so a click dismisses it even when another purchase is
				// still pending.
				popupService.CloseDisplayedPopup ();
				// Checked again because another purchase may have started between opening this
				// popup and clicking OK.
				if (!buyItemActionHandler.waitingForBuyResponse) {
					buyItemActionHandler.waitingForBuyResponse = true;
					// The cost is chosen by the diamond flag, and the player's level is captured
					// at click time for the analytics log. The new handler's OnBuyItemResponse
					// becomes the response delegate.
					serverConnectionService.BuyItem (buyItemTemplate.Id, new ReceivedResponse (new BuyItemHandler (buyWithDiamonds ? buyItemTemplate.DiamondsCost : buyItemTemplate.GoldCost, gamePlayer.PlayerCommonData.Level, buyItemActionHandler, buyItemTemplate.Template, PurchaseType.GOLD, callBack).OnBuyItemResponse), buyWithDiamonds);
				}
			}
		}
	
		/// <summary>
		/// Created once per buy request, with the cost, level and template fixed when the request
		/// is sent.
		/// </summary>
		class BuyItemHandler
		{
	
			private readonly BuyItemActionHandler buyItemActionHandler;
			private readonly int buyCost;
			private readonly int playerLevel;
			private readonly Items.ItemTemplate itemTemplate;
			private readonly PurchaseType purchaseType;
			private readonly Action<bool> callBack;
	
			public BuyItemHandler (int buyCost, int playerLevel, BuyItemActionHandler buyItemActionHandler, Items.ItemTemplate itemTemplate, PurchaseType purchaseType)
			{
				this.buyCost = buyCost;
				this.playerLevel = playerLevel;
				this.buyItemActionHandler = buyItemActionHandler;
				this.itemTemplate = itemTemplate;
				this.purchaseType = purchaseType;
				this.callBack = null;
			}
	
			public BuyItemHandler (int buyCost, int playerLevel, BuyItemActionHandler buyItemActionHandler, Items.ItemTemplate itemTemplate, PurchaseType purchaseType, Action<bool> callBack)
			{
				this.buyCost = buyCost;
				this.playerLevel = playerLevel;
				this.buyItemActionHandler = buyItemActionHandler;
				this.itemTemplate = itemTemplate;
				this.purchaseType = purchaseType;
				this.callBack = callBack;
			}
	
			public void OnBuyItemResponse (ResponseResult responseType)
			{
				// Cleared first and for every result, so a failed purchase does not block later
				// ones.
				buyItemActionHandler.waitingForBuyResponse = false;
				if (responseType == ResponseResult.SUCCESS) {
					itemTemplate.LogItemPurchase(buyItemActionHandler.analyticsService, playerLevel, purchaseType.ToString(), buyCost);
				    buyItemActionHandler.platformService.PostOpenGraphAction(new FbOpenGraphPurchaseAction());
				}
				// The callback is optional. It receives false for every result other than SUCCESS.
				if (callBack != null) {
					callBack (responseType == ResponseResult.SUCCESS);
				}
			}
		}
	}
}
