// Stand-in for the game's server: the listener on 127.0.0.1, one session thread per client, and
// the framing [short length, its own 2 bytes included][byte packet id][body], written and read
// with the game's own ByteBuffer and ProtocolImpl.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;

namespace GameServer
{
	/// <summary>
	/// Listens for clients and answers their packets from the one account it keeps.
	/// </summary>
	public class StandInServer
	{
		private readonly int requestedPort;
		private readonly List<Session> sessions = new List<Session>();
		private readonly AssetServer assets = new AssetServer();
		private TcpListener listener;

		/// <summary>
		/// Port 0 picks a free port; Port tells which after Start.
		/// </summary>
		public StandInServer(int port)
		{
			requestedPort = port;
			Account = new Account();
		}

		public Account Account { get; private set; }

		/// <summary>
		/// The clients connected now, oldest first.
		/// </summary>
		public Session[] Sessions
		{
			get { lock (sessions) { return sessions.ToArray(); } }
		}

		public int Port { get; private set; }

		/// <summary>
		/// The access token CM_AUTH_ENCRYPTED must carry. Null: any non-empty token is accepted.
		/// </summary>
		public string AcceptedToken { get; set; }

		public void Start()
		{
			listener = new TcpListener(IPAddress.Loopback, requestedPort);
			listener.Start();
			Port = ((IPEndPoint) listener.LocalEndpoint).Port;
			Thread acceptThread = new Thread(AcceptLoop);
			acceptThread.IsBackground = true;
			acceptThread.Start();
			assets.Start();
		}

		public void Stop()
		{
			listener.Stop();
			assets.Stop();
			lock (sessions)
			{
				foreach (Session session in sessions)
				{
					session.Close();
				}
				sessions.Clear();
			}
		}

		private void AcceptLoop()
		{
			try
			{
				while (true)
				{
					Session session = new Session(this, listener.AcceptSocket());
					lock (sessions)
					{
						sessions.Add(session);
					}
					Thread sessionThread = new Thread(session.Run);
					sessionThread.IsBackground = true;
					sessionThread.Start();
				}
			}
			catch (SocketException)
			{
				// the listener was stopped
			}
			catch (ObjectDisposedException)
			{
			}
		}

		/// <summary>
		/// Sends one server packet to every connected client, as the server does unasked (a
		/// notification, the shutdown state).
		/// </summary>
		public void SendToAll(int packetId, Action<ByteBuffer> write)
		{
			lock (sessions)
			{
				foreach (Session session in sessions)
				{
					session.Send(packetId, write);
				}
			}
		}

		internal void Remove(Session session)
		{
			lock (sessions)
			{
				sessions.Remove(session);
			}
		}
	}

	/// <summary>
	/// One connected client: reads its packets one frame at a time and sends the answers.
	/// </summary>
	public class Session
	{
		private readonly Socket socket;
		private readonly object sendLock = new object();

		public readonly StandInServer Server;
		public readonly ProtocolImpl Protocol = new ProtocolImpl();

		public Session(StandInServer server, Socket socket)
		{
			Server = server;
			this.socket = socket;
		}

		public Account Account { get { return Server.Account; } }

		internal void Run()
		{
			try
			{
				Handlers.Connected(this);
				byte[] header = new byte[2];
				while (ReadFully(header))
				{
					int length = (header[0] << 8) | header[1];
					if (length < 3)
					{
						Console.WriteLine("bad frame length " + length + ", closing");
						break;
					}
					byte[] packet = new byte[length - 2];
					if (!ReadFully(packet))
					{
						break;
					}
					ByteBuffer body = ByteBuffer.allocate(packet.Length).put(packet).flip();
					int packetId = Protocol.readPacketId(body);
					Handlers.Handle(this, packetId, length, body);
				}
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			finally
			{
				Close();
				Server.Remove(this);
			}
		}

		private bool ReadFully(byte[] bytes)
		{
			int read = 0;
			while (read < bytes.Length)
			{
				int count = socket.Receive(bytes, read, bytes.Length - read, SocketFlags.None);
				if (count <= 0)
				{
					return false;
				}
				read += count;
			}
			return true;
		}

		/// <summary>
		/// Frames and sends one server packet; write puts the body in readPacket's order.
		/// </summary>
		public void Send(int packetId, Action<ByteBuffer> write)
		{
			ByteBuffer buffer = ByteBuffer.allocate(65535);
			Protocol.writeShort(buffer, 0);
			Protocol.writePacketId(buffer, packetId);
			if (write != null)
			{
				write(buffer);
			}
			buffer.flip();
			int length = buffer.Limit;
			Protocol.writeShort(buffer, length);
			buffer.position(0);
			byte[] bytes = Protocol.readBytes(buffer, length);
			Console.WriteLine("> " + Handlers.ServerPacketName(packetId));
			lock (sendLock)
			{
				socket.Send(bytes);
			}
		}

		public void Close()
		{
			try
			{
				socket.Shutdown(SocketShutdown.Both);
			}
			catch (Exception)
			{
			}
			socket.Close();
		}
	}
}
