using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.BattleLobby.CM
{
	/// <summary>
	/// Tells the server that the player leaves the lobby room.
	/// </summary>
	public class CM_QUIT_LOBBY : ClientPacketImpl<CM_QUIT_LOBBY_TEMPLATE>
	{
		public CM_QUIT_LOBBY(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_QUIT_LOBBY_TEMPLATE packetTemplate)
			: base(packetId, writeBuffer, protocol, packetTemplate)
		{
		}

		/// <summary>
		/// No body; the packet id alone tells the server what is asked.
		/// </summary>
		protected override void writeMe(CM_QUIT_LOBBY_TEMPLATE packetTemplate)
		{
		}
	}
}
