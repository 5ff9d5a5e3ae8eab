/*
 * Builds the client packet that asks a chosen ally to duel, writing the ally's id from the
 * template into the outgoing buffer.
 */
using CalvoTra.DuelingBlades.BattleLobby.CM;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.Friends.CM
{
	public class CM_REQUEST_ALLY_DUEL : ClientPacketImpl<CM_REQUEST_ALLY_DUEL_TEMPLATE> 
	{
		public CM_REQUEST_ALLY_DUEL(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_REQUEST_ALLY_DUEL_TEMPLATE packetTemplate)
			: base(packetId, writeBuffer, protocol, packetTemplate)
		{}

		/// <summary>
		/// The body is only the ally's PlayerId.
		/// </summary>
		protected override void writeMe(CM_REQUEST_ALLY_DUEL_TEMPLATE packetTemplate)
		{
			// This body has the same layout as the AP gift packet's, so changing how ally ids are
			// written affects both packets.
			writePacketData(packetTemplate.allyId);
		}
	}
}
