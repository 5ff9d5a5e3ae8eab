using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.BattleLobby.CM
{
	/// <summary>
	/// Asks the server to kick another player out of the lobby room.
	/// </summary>
	public class CM_KICK_ANOTHER_PLAYER_FROM_LOBBY : ClientPacketImpl<CM_KICK_ANOTHER_PLAYER_FROM_LOBBY_TEMPLATE>
	{
		public CM_KICK_ANOTHER_PLAYER_FROM_LOBBY(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_KICK_ANOTHER_PLAYER_FROM_LOBBY_TEMPLATE packetTemplate)
			: base(packetId, writeBuffer, protocol, packetTemplate)
		{
		}

		/// <summary>
		/// The body is only the kicked player's PlayerId.
		/// </summary>
		protected override void writeMe(CM_KICK_ANOTHER_PLAYER_FROM_LOBBY_TEMPLATE packetTemplate)
		{
			writePacketData(packetTemplate.playerId);
		}
	}
}
