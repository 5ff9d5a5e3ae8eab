using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Network.PacketData;
using CalvoTra.DuelingBlades.Network.ResponseService;
using CalvoTra.Duelingblades.Network.CM;
using CalvoTra.Duelingblades.Network.ServerPackets;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;
using CalvoTra.UnityCommons.Network.Server;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The wire format and the packet pipeline: framing, splitting and the loopback connection.
	/// </summary>
	public class WireTests
	{
		private class PongFactory : ClientPacketFactoryImpl
		{
			public PongFactory() : base(new ProtocolImpl()) { }
			protected override void registerClientPackets()
			{
				registerClientPacket<CM_PONG_TEMPLATE, CM_PONG>(new PacketId(54));
			}
		}

		private class ResultFactory : ServerPacketFactoryImpl
		{
			public ResultFactory() : base(new ProtocolImpl()) { }
			protected override void registerServerPackets()
			{
				registerServerPacket<SM_PACKET_RESULT>(new PacketId(2));
				registerServerPacket<SM_PING>(new PacketId(9));
			}
		}

		private static DuelingBladesServerPacketHandler Handler(ServerRequestService service)
		{
			ResultFactory factory = new ResultFactory();
			factory.init();
			return new DuelingBladesServerPacketHandler { protocol = new ProtocolImpl(), serverPacketFactory = factory, serverRequestService = service };
		}

		private static byte[] Frame(int id, params byte[] body)
		{
			List<byte> bytes = new List<byte> { (byte) ((body.Length + 3) >> 8), (byte) (body.Length + 3), (byte) id };
			bytes.AddRange(body);
			return bytes.ToArray();
		}

		[Fact]
		public void ValuesGoOutBigEndianAndComeBackTheSame()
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

			Assert.Equal(new byte[] { 1, 2, 0, 6, (byte) 'h', 0xC3, 0xA9 }, protocol.readBytes(buffer.slice(), 7));
			Assert.Equal(0x0102, protocol.readShort(buffer));
			Assert.Equal("héllo", protocol.readString(buffer));
			Assert.Equal(ResponseResult.ERROR, (ResponseResult) protocol.readEnum(buffer, typeof(ResponseResult)));
			RedirectSessionPacketData data = protocol.readPacketData<RedirectSessionPacketData>(buffer);
			Assert.Equal(7, data.SessionId);
			Assert.Equal(1L << 40, data.AccessCode);
			Assert.Equal(1.5f, protocol.readFloat(buffer));
			Assert.True(protocol.readBool(buffer));
			Assert.False(buffer.hasRemaining());
		}

		[Fact]
		public void AClientPacketIsFramedWithItsLengthAndId()
		{
			PongFactory factory = new PongFactory();
			factory.init();
			DuelingBladesClientPacketService service = new DuelingBladesClientPacketService { clientPacketFactory = factory };

			ByteBuffer buffer = service.generatePacket(new CM_PONG_TEMPLATE()).ByteBuffer();

			Assert.Equal(new byte[] { 0, 3, 54 }, new ProtocolImpl().readBytes(buffer, buffer.remaining()));
		}

		[Fact]
		public void PacketsSplitAcrossReadsAreQueuedWhole()
		{
			ServerRequestService service = new ServerRequestService();
			DuelingBladesServerPacketHandler handler = Handler(service);
			List<byte> stream = new List<byte>(Frame(2, (byte) ResponsePacket.BUY_ITEM, (byte) ResponseResult.SUCCESS));
			stream.AddRange(Frame(9));
			ReadStateObject state = new ReadStateObject(ByteBuffer.allocate(64).limit(0));

			Feed(handler, state, stream.GetRange(0, 4).ToArray());
			Assert.Equal(ReadState.Continue, state.ReadState);
			Feed(handler, state, stream.GetRange(4, stream.Count - 4).ToArray());

			Assert.Equal(ReadState.Start, state.ReadState);
			SM_PACKET_RESULT result = null;
			int pings = 0;
			service.serverRequestFactory = new RecordingRequests(p => { if (p is SM_PING) pings++; else result = (SM_PACKET_RESULT) p; });
			service.executeRequests(null);
			Assert.Equal(ResponsePacket.BUY_ITEM, result.responsePacket);
			Assert.Equal(ResponseResult.SUCCESS, result.responseResult);
			Assert.Equal(1, pings);
		}

		private class RecordingRequests : IServerRequestFactory, IServerRequest
		{
			private readonly System.Action<ServerPacketImpl> record;
			public RecordingRequests(System.Action<ServerPacketImpl> record) { this.record = record; }
			public void init() { }
			public IServerRequest getServerRequest(ServerPacketImpl serverPacket) { return this; }
			public void run(ServerPacketImpl serverPacket) { record(serverPacket); }
		}

		private static void Feed(DuelingBladesServerPacketHandler handler, ReadStateObject state, byte[] bytes)
		{
			ByteBuffer buffer = state.ReadBuffer;
			int unread = buffer.compactForReading().Limit;
			buffer.limit(64).position(unread);
			buffer.put(bytes).flip();
			handler.handlePacket(null, state);
		}

		[Fact]
		public void TheConnectionSendsReceivesAndReportsTheDrop()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint) listener.LocalEndpoint).Port;
			PongFactory factory = new PongFactory();
			factory.init();
			ServerRequestService service = new ServerRequestService();
			DuelingBladesConnection connection = new DuelingBladesConnection(new SocketProvider());
			connection.clientPacketService = new DuelingBladesClientPacketService { clientPacketFactory = factory };
			connection.serverPacketHandler = Handler(service);
			service.connection = connection;
			bool disconnected = false;
			connection.OnDisconnected += () => disconnected = true;

			connection.Connect(IPAddress.Loopback, port);
			using (TcpClient peer = listener.AcceptTcpClient())
			{
				Assert.True(Wait(() => connection.Connected));
				connection.SendPacket(new CM_PONG_TEMPLATE());
				Assert.Equal(0, peer.Available);
				connection.NotifyClientFullyLoaded();
				byte[] received = new byte[3];
				Assert.Equal(3, peer.GetStream().Read(received, 0, 3));
				Assert.Equal(new byte[] { 0, 3, 54 }, received);
				peer.GetStream().Write(Frame(9), 0, 3);
				ServerPacketImpl packet = null;
				service.serverRequestFactory = new RecordingRequests(p => packet = p);
				Assert.True(Wait(() => { service.executeRequests(null); return packet != null; }));
				Assert.IsType<SM_PING>(packet);
			}
			listener.Stop();
			Assert.True(Wait(() => disconnected));
		}

		internal static bool Wait(System.Func<bool> condition)
		{
			for (int i = 0; i < 200 && !condition(); i++)
			{
				System.Threading.Thread.Sleep(10);
			}
			return condition();
		}
	}
}
