using CalvoTra.Duelingblades.Skills.SM;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.Duelingblades.SocialPlatforms.SM
{
	/// <summary>
	/// Handles the server's Friendster purchase reply by passing its token and signature to the
	/// browser service, which redirects the page to the purchase URL.
	/// </summary>
	public class SM_FRIENDSTER_PURCHASE_INFO_REQUEST : ServerRequestImpl<SM_FRIENDSTER_PURCHASE_INFO>
	{
        /// <summary>
        /// The injected service is read when this request object is created, not when run is
        /// called.
        /// </summary>
        private readonly PlatformService platformService = DuelingBladesInjector.PlatformService;

		public SM_FRIENDSTER_PURCHASE_INFO_REQUEST ()
		{
		}

		override protected void run(SM_FRIENDSTER_PURCHASE_INFO serverPacket)
		{
            // Only BrowserService can open the purchase page. On any other service the reply is
            // logged as an error and dropped, and friendsterPurchaseInSession stays set.
            BrowserService browserService = this.platformService as BrowserService;
            if (browserService != null)
            {
                browserService.InitiateFriendsterPurchase(serverPacket.requestToken, serverPacket.signature);
            }
            else
            {
                UnityEngine.Debug.LogError("Attempted to call webplayer functionality on a non-webplayer platform...?!");
            }
		}
	}
}
