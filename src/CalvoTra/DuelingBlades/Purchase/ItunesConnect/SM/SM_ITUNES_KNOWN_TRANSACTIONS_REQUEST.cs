/*
 * Handles the server packet that lists known transaction ids by passing them to the purchase
 * service's SetRecordedTransactions.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Purchase;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.Duelingblades.Purchase.ItunesConnect.SM
{
	public class SM_ITUNES_KNOWN_TRANSACTIONS_REQUEST : ServerRequestImpl<SM_ITUNES_KNOWN_TRANSACTIONS>
	{
		/// <summary>
		/// Resolved from the injector when the handler is constructed, not when a packet arrives.
		/// </summary>
		private readonly MobilePurchaseService iosPurchaseService = DuelingBladesInjector.MobilePurchaseService;
		
		public SM_ITUNES_KNOWN_TRANSACTIONS_REQUEST() {}

		protected override void run(SM_ITUNES_KNOWN_TRANSACTIONS serverPacket)
		{
			iosPurchaseService.SetRecordedTransactions(serverPacket.KnownTransactionIds);
		}
	}
}
