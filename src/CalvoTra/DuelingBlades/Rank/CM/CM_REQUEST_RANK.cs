/*
 * Client request packet with an empty body, used to ask for the player's rank. Its template has no
 * fields.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.Rank.CM
{
	public class CM_REQUEST_RANK : ClientPacketImpl<CM_REQUEST_RANK_TEMPLATE>
	{
		public CM_REQUEST_RANK(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_REQUEST_RANK_TEMPLATE packetTemplate)
			: base(packetId, writeBuffer, protocol, packetTemplate)
		{
		}

		/// <summary>
		/// Writes no fields; the request carries only what the base class writes.
		/// </summary>
		protected override void writeMe(CM_REQUEST_RANK_TEMPLATE packetTemplate)
		{
		}
	}

	public class CM_REQUEST_RANK_TEMPLATE : IClientPacketTemplate
	{
		public CM_REQUEST_RANK_TEMPLATE() { }
	}
}
