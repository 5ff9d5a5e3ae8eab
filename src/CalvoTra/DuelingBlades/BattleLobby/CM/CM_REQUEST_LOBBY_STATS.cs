using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.BattleLobby.CM
{
	/// <summary>
	/// Asks for the lobby stats: reward bonus, same-opponent count and the opponent's level, BP and streak.
	/// </summary>
	public class CM_REQUEST_LOBBY_STATS : ClientPacketImpl<CM_REQUEST_LOBBY_STATS_TEMPLATE>
	{
		public CM_REQUEST_LOBBY_STATS(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_REQUEST_LOBBY_STATS_TEMPLATE packetTemplate)
			: base(packetId, writeBuffer, protocol, packetTemplate)
		{
		}

		/// <summary>
		/// No body; the packet id alone tells the server what is asked.
		/// </summary>
		protected override void writeMe(CM_REQUEST_LOBBY_STATS_TEMPLATE packetTemplate)
		{
		}
	}
}
