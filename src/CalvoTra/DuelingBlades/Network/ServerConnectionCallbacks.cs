/*
 * Holds three client notifications (connected, authorized, and auth result received) that other
 * code subscribes to and that packet handlers fire through the matching Broadcast methods. Each
 * Broadcast method checks for subscribers first, so firing with none attached does nothing instead
 * of throwing a null reference.
 */
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades.StartupPage;
using UnityEngine;

namespace CalvoTra.Duelingblades.Network
{
    public class ServerConnectionCallbacks
    {
        public delegate void ConnectedToServerEvent();
        public event ConnectedToServerEvent OnConnectedToServer;

        public delegate void AuthorizedToServerEvent();
        public event AuthorizedToServerEvent OnAuthorizedToServer;

        /// <summary>
        /// This is a plain public delegate field, not an event, so any holder can also overwrite it
        /// with assignment or invoke it directly.
        /// </summary>
        public System.Action<AuthResult> OnReceivedAuthResult;

        public void BroadcastConnectedToServer()
        {
            if (OnConnectedToServer != null)
            {
                OnConnectedToServer();
            }
        }

        public void BroadcastAuthorizedToServer()
        {
            if (OnAuthorizedToServer != null)
            {
                OnAuthorizedToServer();
            }
        }

        public void BroadcastAuthResult(AuthResult authResult)
        {
            if (OnReceivedAuthResult != null)
            {
                OnReceivedAuthResult(authResult);
            }
        }
    }
}
