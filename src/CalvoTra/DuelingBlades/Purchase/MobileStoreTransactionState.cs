/*
 * Tracks a mobile store transaction through processing and validation to completion or one of
 * three failure kinds.
 */
using UnityEngine;

namespace CalvoTra.DuelingBlades.Purchase
{
	public enum MobileStoreTransactionState
	{
		PROCESSING,
		FAILED_BY_CANCELLATION,
		FAILED_BY_ERROR,
		FAILED_BY_INVALID_RECEIPT,
		NEEDS_VALIDATION,
		COMPLETED,
		VIEW_DIAMOND_SHOP,
		CONTINUE_FROM_CRASH
	}

}
