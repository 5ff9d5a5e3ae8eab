/*
 * Handles the server's diamond purchase result by passing its commodity id and result to the
 * injected DiamondPurchaseService.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.DuelingBlades.Diamonds.SM
{
	public class SM_BUY_WITH_DIAMONDS_RESULT_REQUEST : ServerRequestImpl<SM_BUY_WITH_DIAMONDS_RESULT> 
	{
		/// <summary>
		/// Resolved from the static injector when each instance is created.
		/// </summary>
		private DiamondPurchaseService diamondPurchaseService = DuelingBladesInjector.DiamondPurchaseService;

		protected override void run(SM_BUY_WITH_DIAMONDS_RESULT serverPacket)
		{
			diamondPurchaseService.PurchaseFinalized(serverPacket.CommodityId, serverPacket.BuyWithDiamondsResult);
		}
	}
}
