/*
 * Tracks pending diamond purchases by commodity id. RequestPurchase sends a buy request only when
 * that id is not already pending. PurchaseFinalized clears the id and raises OnPurchaseFinalized
 * with the server's result.
 */
using System;
using System.Collections.Generic;
using CalvoTra.Duelingblades.Network;

namespace CalvoTra.DuelingBlades.Diamonds
{
	public class DiamondPurchaseServiceImpl : DiamondPurchaseService 
	{
		
		public IServerConnectionService serverConnectionService;
		private HashSet<string> InitializedPurchases = new HashSet<string>();

		public event Action<string, BuyWithDiamondsResult> OnPurchaseFinalized;

		public bool RequestPurchase(string commodityId)
		{
			// HashSet.Add returns false for an id that is already pending, so a second request for
			// the same commodity before its result arrives sends nothing and returns false.
			if(InitializedPurchases.Add(commodityId))
			{
				serverConnectionService.BuyWithDiamonds(commodityId);
				return true;
			}
			return false;
		}

		public void PurchaseFinalized(string commodityId, BuyWithDiamondsResult result)
		{
			// The id is removed before the event fires, so a handler can request the same
			// commodity again.
			InitializedPurchases.Remove(commodityId);
			
			if(OnPurchaseFinalized != null)
			{
				OnPurchaseFinalized(commodityId, result);
			}
		}
	}
}
