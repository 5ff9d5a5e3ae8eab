/*
 * Stands in for a MobilePurchaseService: every call only writes a log line, and no purchase or
 * transaction state is kept.
 */
using CalvoTra.UnityCommons;

namespace CalvoTra.DuelingBlades.Purchase {
	/// <summary>
	/// Dummy purchase service.
	/// </summary>
	/// 
	public class DummyPurchaseService : MobilePurchaseService {

		public DummyPurchaseService(){
			//Nothing to do
		}

		public void PurchaseItem(string productIdStr){
			UnityEngine.Debug.Log("[DUMMY PURCHASE SERVICE] Attempted to purchase item : " + productIdStr);
		}

		public void SetRecordedTransactions(string[] recordedTransactionIds){
			UnityEngine.Debug.Log("[DUMMY PURCHASE SERVICE] Attempted to set recorded transactions!");
		}

		public string GetProductPrice(string productIdStr){
			UnityEngine.Debug.Log("[DUMMY PURCHASE SERVICE] Attempted to get product price: " + productIdStr);

			// Returns an empty price string for any product.
			return string.Empty;
		}
	} // class DummyPurchaseService
}
