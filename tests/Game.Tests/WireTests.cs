/*
 * Checks the client's framing and protocol code without a running game. The constructor builds the
 * client packet service, server packet handler and server request service, and wires their
 * factories into them. Two tests feed a length-prefixed byte stream in pieces through Feed. The
 * handler turns complete frames into requests, and executeRequests runs those requests to deliver
 * responses to PacketResponseService listeners. Another test drives a real DuelingBladesConnection
 * against a loopback TcpListener, and the last one round-trips values through ProtocolImpl.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.MainMenu.CM;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Network.PacketData;
using CalvoTra.DuelingBlades.Network.ResponseService;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The wire format and the packet pipeline, joined as DuelingBladesInjector joins them.
	/// </summary>
	public class WireTests
	{
		private readonly DuelingBladesClientPacketService clientPacketService = new DuelingBladesClientPacketService();
		private readonly DuelingBladesServerPacketHandler serverPacketHandler = new DuelingBladesServerPacketHandler();
		/// <summary>
		/// The handler passes parsed packets here as requests; no response listener fires until
		/// executeRequests runs them.
		/// </summary>
		private readonly ServerRequestService serverRequestService = new ServerRequestService();

		public WireTests()
		{
			DuelingBladesClientPacketFactory clientPacketFactory = new DuelingBladesClientPacketFactory(new ProtocolImpl());
			DuelingBladesServerPacketFactory serverPacketFactory = new DuelingBladesServerPacketFactory(new ProtocolImpl());
			DuelingBladesServerRequestFactory serverRequestFactory = new DuelingBladesServerRequestFactory();
			// Each factory is initialised before it is handed to the services.
			clientPacketFactory.init();
			serverPacketFactory.init();
			serverRequestFactory.init();
			clientPacketService.clientPacketFactory = clientPacketFactory;
			serverPacketHandler.protocol = new ProtocolImpl();
			serverPacketHandler.serverPacketFactory = serverPacketFactory;
			serverPacketHandler.serverRequestService = serverRequestService;
			serverRequestService.serverRequestFactory = serverRequestFactory;
		}

		/// <summary>
		/// A server packet as the server frames it: [length][id][body].
		/// </summary>
		internal static byte[] Frame(int id, params byte[] body)
		{
			// The two-byte length is big-endian and counts itself and the id byte. For example,
			// Frame(253, a, b) gives { 0, 5, 253, a, b } and Frame(49) gives { 0, 3, 49 }.
			List<byte> bytes = new List<byte> { (byte) ((body.Length + 3) >> 8), (byte) (body.Length + 3), (byte) id };
			bytes.AddRange(body);
			return bytes.ToArray();
		}

		private static byte[] Bytes(ByteBuffer buffer)
		{
			return new ProtocolImpl().readBytes(buffer, buffer.remaining());
		}

		[Fact]
		public void ServerPacketsSplitAcrossReadsReachTheirRequests()
		{
			ResponseResult received = ResponseResult.ERROR;
			DuelingBladesInjector.PacketResponseService.RegisterResponseListener(ResponsePacket.SELL_ITEM, result => received = result);
			// The stream is 8 bytes long: a 3-byte frame with no body, then a 5-byte response
			// frame.
			List<byte> stream = new List<byte>(Frame(49));
			stream.AddRange(Frame(253, (byte) ResponsePacket.SELL_ITEM, (byte) ResponseResult.SUCCESS));
			// A 64-byte buffer with limit 0 starts with nothing to read.
			ReadStateObject state = new ReadStateObject(ByteBuffer.allocate(64).limit(0));

			// The first 5 bytes hold the whole first frame and only the second frame's length
			// prefix. The handler must report Continue and keep those 2 bytes for the next read.
			Feed(state, stream.GetRange(0, 5).ToArray());
			Assert.Equal(ReadState.Continue, state.ReadState);
			Feed(state, stream.GetRange(5, stream.Count - 5).ToArray());
			// Responses reach the listener only when the queued requests run here.
			serverRequestService.executeRequests(null);

			Assert.Equal(ResponseResult.SUCCESS, received);
			// Delivering the response clears the pending entry for SELL_ITEM.
			Assert.False(DuelingBladesInjector.PacketResponseService.HasPendingResponse(ResponsePacket.SELL_ITEM));
		}

		[Fact]
		public void AReadEndingInsideTheNextSizePrefixWaitsForTheRest()
		{
			ResponseResult received = ResponseResult.ERROR;
			DuelingBladesInjector.PacketResponseService.RegisterResponseListener(ResponsePacket.SELL_ITEM, result => received = result);
			List<byte> stream = new List<byte>(Frame(49));
			stream.AddRange(Frame(253, (byte) ResponsePacket.SELL_ITEM, (byte) ResponseResult.SUCCESS));
			ReadStateObject state = new ReadStateObject(ByteBuffer.allocate(64).limit(0));

			// The first read ends one byte into the second packet's two-byte size.
			Feed(state, stream.GetRange(0, 4).ToArray());
			// The remaining 4 bytes complete the size and bring the id and body.
			Feed(state, stream.GetRange(4, stream.Count - 4).ToArray());
			serverRequestService.executeRequests(null);

			Assert.Equal(ResponseResult.SUCCESS, received);
			Assert.False(DuelingBladesInjector.PacketResponseService.HasPendingResponse(ResponsePacket.SELL_ITEM));
		}

		private void Feed(ReadStateObject state, byte[] bytes)
		{
			ByteBuffer buffer = state.ReadBuffer;
			// compactForReading moves the bytes left unread by the previous handlePacket to the
			// front. Its limit is their count, so the new read is written directly after them.
			int unread = buffer.compactForReading().Limit;
			buffer.limit(64).position(unread);
			// The buffer is opened to its full 64 bytes for writing, then flipped so handlePacket
			// sees the old and new bytes together.
			buffer.put(bytes).flip();
			serverPacketHandler.handlePacket(null, state);
		}

		[Fact]
		public void TheConnectionSendsReceivesAndReportsTheDrop()
		{
			// Port 0 lets the system choose a free port, which is read back from LocalEndpoint
			// below.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			DuelingBladesConnection connection = new DuelingBladesConnection(new SocketProvider());
			connection.clientPacketService = clientPacketService;
			connection.serverPacketHandler = serverPacketHandler;
			bool disconnected = false;
			connection.OnDisconnected += () => disconnected = true;

			connection.Connect(IPAddress.Loopback, ((IPEndPoint) listener.LocalEndpoint).Port);
			using (TcpClient peer = listener.AcceptTcpClient())
			{
				Assert.True(Wait(() => connection.Connected));
				connection.SendPacket(new CM_REQUEST_CHALLENGER_TEMPLATE(5, true));
				// A packet sent before NotifyClientFullyLoaded is held back, so nothing has
				// reached the peer yet.
				Assert.Equal(0, peer.Available);
				connection.NotifyClientFullyLoaded();
				byte[] received = new byte[5];
				Assert.Equal(5, peer.GetStream().Read(received, 0, 5));
				// The length 5 counts the 2 size bytes, the id byte and the two body bytes, which
				// match the request's arguments 5 and true.
				Assert.Equal(new byte[] { 0, 5, 28, 5, 1 }, received);
				ResponseResult result = ResponseResult.ERROR;
				DuelingBladesInjector.PacketResponseService.RegisterResponseListener(ResponsePacket.BUY_ITEM, r => result = r);
				byte[] packet = Frame(253, (byte) ResponsePacket.BUY_ITEM, (byte) ResponseResult.SUCCESS);
				peer.GetStream().Write(packet, 0, packet.Length);
				// The response is delivered only when executeRequests runs, so each poll runs it
				// before checking the listener's result.
				Assert.True(Wait(() => { serverRequestService.executeRequests(null); return result == ResponseResult.SUCCESS; }));
			}
			// The peer's socket was closed when the using block ended, and the connection must
			// then raise OnDisconnected.
			listener.Stop();
			Assert.True(Wait(() => disconnected));
		}

		[Fact]
		public void ValuesEnumsAndNestedDataGoOutBigEndianAndComeBackTheSame()
		{
			ProtocolImpl protocol = new ProtocolImpl();
			ByteBuffer buffer = ByteBuffer.allocate(64);
			protocol.writeShort(buffer, 0x0102);
			protocol.writeString(buffer, "héllo");
			protocol.writeByte(buffer, (int) ResponseResult.ERROR);
			protocol.writePacketData(buffer, new RedirectSessionPacketData { SessionId = 7, AccessCode = 1L << 40 });
			protocol.writeFloat(buffer, 1.5f);
			protocol.writeBool(buffer, true);
			buffer.flip();

			// Reading a slice leaves the buffer's position at the start. The 7 bytes are the short
			// as 1, 2, then the string's length 6 and its UTF-8 bytes, where h takes one byte and
			// é takes two.
			Assert.Equal(new byte[] { 1, 2, 0, 6, (byte) 'h', 0xC3, 0xA9 }, protocol.readBytes(buffer.slice(), 7));
			Assert.Equal(0x0102, protocol.readShort(buffer));
			Assert.Equal("héllo", protocol.readString(buffer));
			Assert.Equal(ResponseResult.ERROR, (ResponseResult) protocol.readEnum(buffer, typeof(ResponseResult)));
			RedirectSessionPacketData data = protocol.readPacketData<RedirectSessionPacketData>(buffer);
			Assert.Equal(7, data.SessionId);
			Assert.Equal(1L << 40, data.AccessCode);
			Assert.Equal(1.5f, protocol.readFloat(buffer));
			Assert.True(protocol.readBool(buffer));
			// The matching reads consume every written byte, with nothing left over.
			Assert.False(buffer.hasRemaining());
		}

		internal static bool Wait(System.Func<bool> condition)
		{
			// Polls up to 300 times, 10 ms apart (about 3 seconds), then checks the condition once
			// more so that the latest state decides the result.
			for (int i = 0; i < 300 && !condition(); i++)
			{
				System.Threading.Thread.Sleep(10);
			}
			return condition();
		}
	}
}
