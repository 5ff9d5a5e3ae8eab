/*
 * Keeps one TCP connection to a server. Connect stores the endpoint; ConnectToLastEndPoint closes
 * any old socket, takes a new one from the provider and starts an asynchronous connect whose
 * callback starts a background receive thread. That thread gathers bytes in a 64 KB buffer and
 * passes the read state to the server packet handler. When the loop ends, it closes the socket and
 * raises OnDisconnected. Until NotifyClientFullyLoaded, packets not marked PreloadingPacket are
 * queued under sendLock and then sent in order.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;
using CalvoTra.UnityCommons.Network.Server;
using UnityEngine;

namespace CalvoTra.UnityCommons.Network
{
	/// <summary>
	/// A TCP connection to the game server. Connecting runs in the background; a receive thread
	/// feeds the bytes to serverPacketHandler and raises OnDisconnected once when the link drops.
	/// Packets other than PreloadingPacket wait until NotifyClientFullyLoaded.
	/// </summary>
	public class ConnectionImpl : IConnection
	{
		private static readonly int BUFFER_SIZE = 65536;

		public IClientPacketService clientPacketService;
		public IServerPacketHandler serverPacketHandler;

		public event Action OnDisconnected;

		private readonly SocketProvider socketProvider;
		private readonly Queue<byte[]> waitingPackets = new Queue<byte[]>();
		private readonly object sendLock = new object();
		private Socket socket;
		private IPEndPoint lastEndPoint;
		private volatile bool connecting;
		private bool clientFullyLoaded;

		public ConnectionImpl(SocketProvider socketProvider)
		{
			this.socketProvider = socketProvider;
		}

		public bool Connected
		{
			get
			{
				Socket current = socket;
				return current != null && current.Connected;
			}
		}

		public bool Connecting { get { return connecting; } }

		public void Connect(IPAddress ipAddress, int port)
		{
			lastEndPoint = new IPEndPoint(ipAddress, port);
			ConnectToLastEndPoint();
		}

		public void ConnectToLastEndPoint()
		{
			Disconnect();
			Socket newSocket = socketProvider.createSocket();
			connecting = true;
			// A new connection starts not loaded, and packets queued for the previous connection
			// are discarded.
			lock (sendLock)
			{
				clientFullyLoaded = false;
				waitingPackets.Clear();
			}
			// Set before BeginConnect so that Connected and send see the new socket. Connected
			// stays false until the connect completes.
			socket = newSocket;
			try
			{
				newSocket.BeginConnect(lastEndPoint, OnConnected, newSocket);
			}
			catch (Exception e)
			{
				connecting = false;
				Debug.LogError("Connect to " + lastEndPoint + " failed: " + e.Message);
			}
		}

		private void OnConnected(IAsyncResult result)
		{
			// The socket comes from the async state rather than the field, so a later reconnect
			// that replaces the field does not change which socket this callback finishes.
			Socket connectedSocket = (Socket) result.AsyncState;
			try
			{
				connectedSocket.EndConnect(result);
			}
			catch (Exception e)
			{
				Debug.Log("Connect to " + lastEndPoint + " failed: " + e.Message);
				connectedSocket.Close();
				return;
			}
			finally
			{
				// Runs on success and on failure, so Connecting is never left true after the
				// callback.
				connecting = false;
			}
			Debug.Log("Connected to " + lastEndPoint);
			Thread receiveThread = new Thread(() => ReceiveLoop(connectedSocket));
			receiveThread.IsBackground = true;
			receiveThread.Start();
		}

		private void ReceiveLoop(Socket receiveSocket)
		{
			ReadStateObject readStateObject = new ReadStateObject(ByteBuffer.allocate(BUFFER_SIZE).limit(0));
			ByteBuffer readBuffer = readStateObject.ReadBuffer;
			byte[] chunk = new byte[BUFFER_SIZE];
			try
			{
				while (true)
				{
					// The code takes the Limit after compacting as the number of bytes still
					// unread. A receive never writes past BUFFER_SIZE: with 10 bytes unread, at
					// most 65526 are read.
					int unread = readBuffer.compactForReading().Limit;
					int count = receiveSocket.Receive(chunk, 0, BUFFER_SIZE - unread, SocketFlags.None);
					// Receive returns 0 when the server has closed the stream.
					if (count <= 0)
					{
						break;
					}
					byte[] received = new byte[count];
					System.Array.Copy(chunk, received, count);
					// Appends after the unread bytes, then leaves all of them ready for reading.
					readBuffer.limit(BUFFER_SIZE).position(unread);
					readBuffer.put(received).flip();
					// In the Start state with fewer than 2 bytes available, the handler is not
					// called and more bytes are awaited.
					if (readStateObject.ReadState == ReadState.Start && readBuffer.remaining() < 2)
					{
						continue;
					}
					serverPacketHandler.handlePacket(this, readStateObject);
				}
			}
			catch (ObjectDisposedException)
			{
			}
			catch (SocketException e)
			{
				Debug.Log("Connection lost: " + e.Message);
			}
			catch (Exception e)
			{
				Debug.LogError("Error while reading from the server: " + e);
			}
			// Reached after every exit from the loop, including when Disconnect closes the socket
			// from another thread.
			receiveSocket.Close();
			Action disconnected = OnDisconnected;
			if (disconnected != null)
			{
				disconnected();
			}
		}

		public void Disconnect()
		{
			Disconnect(false);
		}

		/// <summary>
		/// Closes the socket; the next connect takes a new one from the socket provider, so
		/// reuseSocket changes nothing here.
		/// </summary>
		public void Disconnect(bool reuseSocket)
		{
			Socket current = socket;
			// Cleared before closing so that Connected and send stop using the old socket.
			socket = null;
			if (current == null)
			{
				return;
			}
			try
			{
				if (current.Connected)
				{
					current.Shutdown(SocketShutdown.Both);
				}
			}
			catch (SocketException)
			{
			}
			// A failed Shutdown is ignored so that Close still runs.
			current.Close();
		}

		public void SendPacket(IClientPacketTemplate clientPacketTemplate)
		{
			IClientPacket packet = clientPacketService.generatePacket(clientPacketTemplate);
			ByteBuffer buffer = packet.ByteBuffer();
			byte[] bytes = new byte[buffer.remaining()];
			buffer.get(bytes);
			lock (sendLock)
			{
				if (!clientFullyLoaded && !(packet is PreloadingPacket))
				{
					waitingPackets.Enqueue(bytes);
					return;
				}
			}
			send(bytes);
		}

		public void NotifyClientFullyLoaded()
		{
			lock (sendLock)
			{
				clientFullyLoaded = true;
				while (waitingPackets.Count > 0)
				{
					// Flushing inside the lock keeps queued packets ahead of packets that are
					// waiting on the lock.
					send(waitingPackets.Dequeue());
				}
			}
		}

		private void send(byte[] bytes)
		{
			Socket current = socket;
			// Packets sent while not connected are dropped, not queued.
			if (current == null || !current.Connected)
			{
				Debug.LogWarning("Not connected, packet dropped");
				return;
			}
			try
			{
				// Locking on the socket keeps sends from different threads from interleaving their
				// bytes.
				lock (current)
				{
					current.Send(bytes);
				}
			}
			catch (Exception e)
			{
				Debug.Log("Send failed: " + e.Message);
			}
		}
	}
}
