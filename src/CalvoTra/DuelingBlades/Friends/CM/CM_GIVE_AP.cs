/*
 * Builds the client packet that gifts AP to an ally, writing only the target ally's id from its
 * template.
 */
using CalvoTra.DuelingBlades.BattleLobby.CM;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.Friends.CM
{
	public class CM_GIVE_AP : ClientPacketImpl<CM_GIVE_AP_TEMPLATE> 
	{
		public CM_GIVE_AP(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_GIVE_AP_TEMPLATE packetTemplate)
			: base(packetId, writeBuffer, protocol, packetTemplate)
		{}

		/// <summary>
		/// The body is only the ally's PlayerId.
		/// </summary>
		protected override void writeMe(CM_GIVE_AP_TEMPLATE packetTemplate)
		{
			// The id is written as packet data, so its byte layout is set by the id's own
			// serialization, not here.
			writePacketData(packetTemplate.allyId);
		}
	}
}
