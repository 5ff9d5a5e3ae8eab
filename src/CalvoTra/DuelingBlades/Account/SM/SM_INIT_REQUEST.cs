/*
 * Handles the server's init packet in one of two ways, chosen by a static flag. It either sends an
 * authentication packet over the packet's own connection or logs in through the connection
 * service. In both cases it then broadcasts that the client is connected.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.Duelingblades.Network;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.DuelingBlades.StartupPage.SM;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.DuelingBlades.StartupPage.CM;
using CalvoTra.UnityCommons.Network;

namespace CalvoTra.DuelingBlades.Account.SM
{
	public class SM_INIT_REQUEST: ServerRequestImpl<SM_INIT>
	{
		/// <summary>
		/// Public and static, so setting it false anywhere sends every later init through the LogIn
		/// branch instead.
		/// </summary>
		public static bool realAuthorization = true;
		
		private readonly ServerConnectionCallbacks serverConnectionCallbacks = DuelingBladesInjector.ServerConnectionCallbacks;
		private readonly PlatformService platformService = DuelingBladesInjector.PlatformService;
		private readonly IServerConnectionService serverConnectionService = DuelingBladesInjector.IServerConnectionService;
		
		private static readonly byte[] EMPTY_ENCRYPTED_DATA = new byte[37];
		
		protected override void run (SM_INIT serverPacket)
		{
			if (realAuthorization){
				IConnection connection = serverPacket.Connection;
				
				connection.SendPacket(new CM_AUTH_ENCRYPTED_TEMPLATE(EMPTY_ENCRYPTED_DATA, 
					platformService.UserName, 
					platformService.facebookAccessToken, 
					PlatformService.platformType,
					platformService.UserId,
					GameStarter.RequestIds
				));
			} else {
				serverConnectionService.LogIn();
			}
			
			// Runs after either branch and does not wait for any reply to the packet sent above.
			serverConnectionCallbacks.BroadcastConnectedToServer();
		}
	}
}
