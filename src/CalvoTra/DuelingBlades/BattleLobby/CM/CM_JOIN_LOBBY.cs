using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.BattleLobby.CM
{
	/// <summary>
	/// Asks the server to put the player back into the lobby room.
	/// </summary>
	public class CM_JOIN_LOBBY : ClientPacketImpl<CM_JOIN_LOBBY_TEMPLATE>
	{
		public CM_JOIN_LOBBY(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_JOIN_LOBBY_TEMPLATE packetTemplate)
			: base(packetId, writeBuffer, protocol, packetTemplate)
		{
		}

		/// <summary>
		/// No body; the packet id alone tells the server what is asked.
		/// </summary>
		protected override void writeMe(CM_JOIN_LOBBY_TEMPLATE packetTemplate)
		{
		}
	}
}
