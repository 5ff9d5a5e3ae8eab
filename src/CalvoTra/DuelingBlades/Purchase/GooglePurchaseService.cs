/*
 * Runs Google Play in-app purchases through the IABAndroid plugin and has the game server approve
 * each receipt before it is confirmed. Init subscribes to billing events and waits for the game
 * config; OnConfigLoaded then builds the price table and starts the plugin with auto-confirm off.
 * PurchaseItem sets requestingPurchase and shows a blocking popup. The plugin's signature-verified
 * event uses that flag to decide whether to forward the signed data to the server, and
 * OnServerApprovedPurchaseResponse confirms pending purchases on SUCCESS and removes them
 * otherwise. Failure and cancellation events also clear the flag and remove pending purchases, and
 * each stage is logged to analytics.
 */
using System.Collections;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Network;
using ResponseService = CalvoTra.DuelingBlades.Network.ResponseService;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.Duelingblades.Network;
using CalvoTra.UnityCommons.Analytics;
using Prime31;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Purchase
{
    public class GooglePurchaseService : MobilePurchaseService
    {
        private const string SAVED_TRANSACTION_KEY = "SUCCESSFUL_PURCHASED_TRANSACTIONS";

        public PopupService PopupService;
        public IServerConnectionService ServerConnectionService;
        public AnalyticsService analyticsService;
        public CharactersDataContainer charactersDataContainer;

        /// <summary>
        /// Filled from the server ids passed to SetRecordedTransactions; only the first call adds
        /// to it.
        /// </summary>
        private List<string> recordedTransactionIds = new List<string>();
        /// <summary>
        /// Null until OnConfigLoaded runs, so GetProductPrice and the analytics lookup after server
        /// approval need config to have loaded first.
        /// </summary>
        private Dictionary<string, string> productPriceMap;
        /// <summary>
        /// Stays false until the plugin's billingSupportedEvent reports true; PurchaseItem refuses
        /// to start a purchase while it is false.
        /// </summary>
        private bool canMakeInAppPurchases = false;
        private bool receivedServerTransactions = false;
        private bool emulateCrashAfterSuccessPurchase = false;
        /// <summary>
        /// Taken from the signed order data and later used as the key into productPriceMap when the
        /// server approves the purchase.
        /// </summary>
        private string activePurchasingProductId;
        /// <summary>
        /// True from PurchaseItem until a failure, cancellation or verification event arrives; a
        /// verification event that comes while it is false is discarded.
        /// </summary>
        private bool requestingPurchase;

        ///<summary>
		/// Call this method when app launches
		///</summary>
        public void Init()
        {
            // Handlers are attached here, before OnConfigLoaded initializes the plugin.
            RegisterListeners();

            // Plugin setup waits for config because the price table and the logging flag both come
            // from GameConfig.
            GameConfig.OnConfigLoaded += OnConfigLoaded;
        }

        public void OnConfigLoaded()
        {
            // Keys are the Android product ids and values are the raw config strings without a
            // currency sign; GetProductPrice adds the "$".
            productPriceMap = new Dictionary<string, string>()
            {
                {MobileProductIdUtil.AndroidDiamonds20PurchaseIdStr, GameConfig.GetStringParam("DIAMONDS_20_PRICE")},
                {MobileProductIdUtil.AndroidDiamonds55PurchaseIdStr, GameConfig.GetStringParam("DIAMONDS_55_PRICE")},
                {MobileProductIdUtil.AndroidDiamonds120PurchaseIdStr, GameConfig.GetStringParam("DIAMONDS_120_PRICE")},
                {MobileProductIdUtil.AndroidDiamonds260PurchaseIdStr, GameConfig.GetStringParam("DIAMONDS_260_PRICE")},
                {MobileProductIdUtil.AndroidDiamonds700PurchaseIdStr, GameConfig.GetStringParam("DIAMONDS_700_PRICE")},
                {MobileProductIdUtil.AndroidDiamonds1600PurchaseIdStr, GameConfig.GetStringParam("DIAMONDS_1600_PRICE")}
            };
            
            IABAndroid.enableLogging(GameConfig.GetBoolParam("DEVELOPMENT_BUILD"));

            IABAndroid.init(string.Empty);
            // With auto-confirm off, purchases stay pending until this class calls
            // confirmPendingPurchases after server approval or removePendingPurchases on any
            // failure.
            IABAndroidManager.autoConfirmPendingPurchases = false;
            // Local receipt checks are off; the signed data and signature go to the server in
            // OnPurchaseNeedsVerificationEvent instead.
            IABAndroid.setShouldVerifyPurchaseReceipts(false);

            Debug.Log("Initialized AndroidPurchaseService!");
        }

        /// <summary>
        /// Only the first call is applied, and later calls are ignored. The array must be non-null
        /// because its Length is read before anything is added.
        /// </summary>
        public void SetRecordedTransactions(string[] recordedTransactionIds)
        {
            if (!receivedServerTransactions)
            {
                Debug.Log("[Android Billing] Received server transaction ids count: " + recordedTransactionIds.Length);

                this.recordedTransactionIds.AddRange(recordedTransactionIds);

                receivedServerTransactions = true;
            }
        }

        private void RegisterListeners()
        {
            IABAndroidManager.billingSupportedEvent += OnBillingSupportedStateReceived;
            IABAndroidManager.purchaseCancelledEvent += OnCancelledPurchase;
            IABAndroidManager.purchaseFailedEvent += OnFailedPurchase;
            IABAndroidManager.purchaseSignatureVerifiedEvent += OnPurchaseNeedsVerificationEvent;
        }

        private void OnBillingSupportedStateReceived(bool supported)
        {
            Debug.Log("Checking billing supported?!: " + supported);
            canMakeInAppPurchases = supported;
        }

        /// <summary>
        /// Returns the configured price with a "$" in front, so a config value "0.99" gives
        /// "$0.99". An unknown id logs an error and returns an empty string.
        /// </summary>
        public string GetProductPrice(string productIdStr)
        {
            string productPrice = string.Empty;

            if (productPriceMap.ContainsKey(productIdStr))
            {
                productPrice = "$" + productPriceMap[productIdStr];
            }
            else
            {
                Debug.LogError("[Android Billing] Attempted to read product id: " + productIdStr +
                               " which doesn't exist!");
            }

            return productPrice;
        }

        /// <summary>
        /// The flag is set before the plugin call so that the verification event can tell this
        /// purchase apart from a stray one. The blocking popup stays up until a failure,
        /// cancellation or verification handler closes it.
        /// </summary>
        public void PurchaseItem(string productIdStr)
        {
            if (canMakeInAppPurchases)
            {
                requestingPurchase = true;

                Debug.Log("Requesting to purchase item!");
                IABAndroid.purchaseProduct(productIdStr);
                PopupService.DisplayBlockingMessage("Initializing Purchase...");

                analyticsService.LogPurchaseStageInfo(MobileStoreTransactionState.PROCESSING.ToString());
            }
            else
            {
                PopupService.DisplayError("You don't have permissions to make purchases at this time!");
            }
        }

        private void OnFailedPurchase(string itemId, string devPayload)
        {
            requestingPurchase = false;

            UpdateFailedActiveTransaction(MobileStoreTransactionState.FAILED_BY_ERROR,
                "An error occured while purchasing your item");
        }

        public void OnCancelledPurchase(string itemId, string devPayload)
        {
            requestingPurchase = false;

            UpdateFailedActiveTransaction(MobileStoreTransactionState.FAILED_BY_CANCELLATION,
                "Your purchase has been cancelled");
        }

        /// <summary>
        /// Shared end of the failure and cancellation paths: replaces the blocking popup with an
        /// error, logs the given state, and drops pending purchases so none stay unconfirmed.
        /// </summary>
        private void UpdateFailedActiveTransaction(MobileStoreTransactionState transactionState, string displayErrorMsg)
        {
            PopupService.CloseDisplayedPopup();
            PopupService.DisplayError(displayErrorMsg);

            analyticsService.LogPurchaseStageInfo(transactionState.ToString());

            IABAndroid.removePendingPurchases();
        }

        /// <summary>
        /// Handles the plugin's signed purchase only when a purchase was requested through
        /// PurchaseItem. Otherwise the pending purchases are removed and an error is logged.
        /// </summary>
        private void OnPurchaseNeedsVerificationEvent(Hashtable hashTable)
        {
            if (requestingPurchase)
            {
                // Cleared at once so that a repeated event for the same purchase takes the discard
                // branch.
                requestingPurchase = false;

                var signedData = hashTable["signedData"].ToString();
                var signature = hashTable["signature"].ToString();

                Debug.Log("[Android Billing] Storekit Purchase Success - lets verify this thang!");

                // Read the product of the latest order in the signed data
                ArrayList orders = (ArrayList) signedData.hashtableFromJson()["orders"];
                // The last entry of the orders array is used; with two orders, index 1 is read.
                Hashtable latestOrder = orders[(orders.Count - 1)] as Hashtable;
                activePurchasingProductId = latestOrder["productId"].ToString();

                PopupService.CloseDisplayedPopup();
                PopupService.DisplayBlockingMessage("Payment Approved! Finalizing Purchase...");

                analyticsService.LogPurchaseStageInfo(MobileStoreTransactionState.NEEDS_VALIDATION.ToString());

                // The server's verdict arrives in OnServerApprovedPurchaseResponse, which is the
                // only place pending purchases get confirmed.
                ServerConnectionService.FinalizeGooglePlayTransaction(signedData, signature,
                    OnServerApprovedPurchaseResponse);
            }
            else
            {
                IABAndroid.removePendingPurchases();
                Debug.LogError("[ANDROID IAP] Purchase Need Verification not called after Player Purchase Event?!");
            }
        }

        void OnServerApprovedPurchaseResponse(ResponseService.ResponseResult responseResult)
        {
            Debug.Log("[Android Billing] On server approved purchase response: " + responseResult);

            // Closes the "Finalizing Purchase" popup on both outcomes.
            PopupService.CloseDisplayedPopup();

            if (ResponseService.ResponseResult.SUCCESS == responseResult)
            {
                // If the server responded with a valid transaction process, consume the order then.
                IABAndroid.confirmPendingPurchases();
                
                analyticsService.LogPurchaseStageInfo(MobileStoreTransactionState.COMPLETED.ToString());

                PopupService.DisplayInformation("Thank you! Your purchase has been approved and finalized!");

                // Currency is always logged as "USD" together with the raw config price for the
                // product, plus the active player's level and equipped class.
                analyticsService.LogPremiumCurrencyPurchase(activePurchasingProductId, "USD",
                    productPriceMap[activePurchasingProductId], charactersDataContainer.ActivePlayer.PlayerCommonData.Level,
                    charactersDataContainer.ActivePlayer.GetEquippedClass().ToString());
            }
            else
            {
                // Any non-SUCCESS result discards the pending purchase, so the player must buy
                // again.
                IABAndroid.removePendingPurchases();

                analyticsService.LogPurchaseStageInfo(MobileStoreTransactionState.FAILED_BY_INVALID_RECEIPT.ToString());
                PopupService.DisplayError("An error occured confirming your purchase! Please try again.");
            }
        }
    }
}
