/*
 * Decodes a server packet telling the client it has left the lobby, and stores why in quitReason.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.DuelingBlades.BattleLobby;
using CalvoTra.DuelingBlades.BattleLobby.CM;
using CalvoTra.Duelingblades.BattleLobby.SM;

namespace CalvoTra.Duelingblades.BattleLobby.SM
{
	public class SM_QUIT_FROM_LOBBY : ServerPacketImpl
	{
		public LobbyQuitReason quitReason;

		public SM_QUIT_FROM_LOBBY (IConnection connection, IProtocol protocol, ByteBuffer readBuffer) : base(connection, protocol, readBuffer)
		{
		}

		public override void readPacket ()
		{
			// The enum type is given to readEnum at runtime, so its result must be cast back to
			// LobbyQuitReason.
			quitReason = (LobbyQuitReason)readEnum (typeof(LobbyQuitReason));
		}
	}
}
