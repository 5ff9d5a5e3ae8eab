using System.Net.Sockets;

namespace CalvoTra.UnityCommons.Network
{
	/// <summary>
	/// Gives a connection a new TCP socket for each connect.
	/// </summary>
	public class SocketProvider
	{
		public virtual Socket createSocket()
		{
			Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			socket.NoDelay = true;
			return socket;
		}
	}
}
