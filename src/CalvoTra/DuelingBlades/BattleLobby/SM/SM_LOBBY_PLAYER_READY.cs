/*
 * Decodes a server packet saying that a lobby player is ready. The base class takes the
 * connection, protocol and read buffer, and readPacket fills PlayerId from that buffer.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.DuelingBlades.BattleLobby;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.DuelingBlades.BattleLobby.CM;
using CalvoTra.Duelingblades.BattleLobby.SM;

namespace CalvoTra.Duelingblades.BattleLobby.SM
{
	public class SM_LOBBY_PLAYER_READY : ServerPacketImpl
	{
		public PlayerId PlayerId;

		public SM_LOBBY_PLAYER_READY (IConnection connection, IProtocol protocol, ByteBuffer readBuffer) : base(connection, protocol, readBuffer)
		{
		}

		public override void readPacket ()
		{
			// readPacketData reads a whole PlayerId from the buffer at its current position, so no
			// other reads should come before it here.
			PlayerId = readPacketData<PlayerId>();
		}
	}
}
