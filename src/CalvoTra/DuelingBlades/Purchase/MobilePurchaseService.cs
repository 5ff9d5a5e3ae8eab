/*
 * Starts store purchases keyed by product id strings, looks up prices and takes recorded
 * transaction ids.
 */
using UnityEngine;

namespace CalvoTra.DuelingBlades.Purchase
{
	public interface MobilePurchaseService
	{
		void PurchaseItem (string productIdStr);
		void SetRecordedTransactions (string[] recordedTransactionIds);
		string GetProductPrice (string productIdStr);
	}
}
