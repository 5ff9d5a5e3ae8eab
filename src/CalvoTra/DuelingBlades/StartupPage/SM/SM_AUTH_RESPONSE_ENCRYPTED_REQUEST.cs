/*
 * Handles the server's encrypted authentication response once it is read. It stores the packet's
 * user name with the platform service and then branches on the result. AUTH_OK and AUTH_OK_WAIT on
 * a web player notify the hosting page through an external call. Any other result blocks
 * reconnection. Every result is then broadcast through ServerConnectionCallbacks, whose
 * auth-result event MobileGameStarter subscribes to.
 */
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.StartupPage;
using CalvoTra.Duelingblades.Network;
using CalvoTra.UnityCommons.Network.Server;
using UnityEngine;

namespace CalvoTra.DuelingBlades.StartupPage.SM
{
	public class SM_AUTH_RESPONSE_ENCRYPTED_REQUEST : ServerRequestImpl<SM_AUTH_RESPONSE_ENCRYPTED>
	{
		private readonly PlatformService platformService = DuelingBladesInjector.PlatformService;
		private readonly ServerConnectionCallbacks serverConnectionCallbacks = DuelingBladesInjector.ServerConnectionCallbacks;
		private IServerConnectionService serverConnectionService = DuelingBladesInjector.IServerConnectionService;
		
		public SM_AUTH_RESPONSE_ENCRYPTED_REQUEST ()
		{

		}

		protected override void run(SM_AUTH_RESPONSE_ENCRYPTED serverPacket)
		{
			Debug.Log("AUTH RESPONSE ENCRYPTED REQUEST: response - " + serverPacket.authResult);
			// The name is stored before the switch, so it is set whether or not authentication
			// succeeded.
			platformService.SetIdentityInfo(serverPacket.UserName);
			switch (serverPacket.authResult)
			{
			case AuthResult.AUTH_OK:
			case AuthResult.AUTH_OK_WAIT:
				if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
				{
					Application.ExternalCall("OnConnectedToServer", "DuelingBlades");
				}
				break;
			default:
				serverConnectionService.BlockReconnection(true, false);
				break;
			}
			serverConnectionCallbacks.BroadcastAuthResult(serverPacket.authResult);
		}
		
	}
}
