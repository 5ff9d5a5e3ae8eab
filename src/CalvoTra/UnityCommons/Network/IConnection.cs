/*
 * A client connection to a server. It connects by address and port or to the last endpoint, sends
 * packets built from templates, can disconnect with or without socket reuse, and reports drops
 * through OnDisconnected.
 */
using System;
using System.Net;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.UnityCommons.Network
{
	public interface IConnection
	{
		event Action OnDisconnected;

		void Connect (IPAddress ipAddress, int port);
		void ConnectToLastEndPoint ();
		void Disconnect ();
		void Disconnect (bool reuseSocket);
		void SendPacket (IClientPacketTemplate clientPacketTemplate);
		bool Connected { get; }
		bool Connecting { get; }
		void NotifyClientFullyLoaded ();
	}
}
