using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.BattleLobby.CM
{
	/// <summary>
	/// Tells the server that the player is ready to battle.
	/// </summary>
	public class CM_REQUEST_LOBBY_READY : ClientPacketImpl<CM_REQUEST_LOBBY_READY_TEMPLATE>
	{
		public CM_REQUEST_LOBBY_READY(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_REQUEST_LOBBY_READY_TEMPLATE packetTemplate)
			: base(packetId, writeBuffer, protocol, packetTemplate)
		{
		}

		/// <summary>
		/// No body; the packet id alone tells the server what is asked.
		/// </summary>
		protected override void writeMe(CM_REQUEST_LOBBY_READY_TEMPLATE packetTemplate)
		{
		}
	}
}
