/*
 * Builds the client packet that answers a duel invitation by writing the player's
 * accept-or-decline choice from its template into the outgoing buffer.
 */
using CalvoTra.DuelingBlades.BattleLobby.CM;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.Friends.CM
{
	public class CM_DUEL_RESPONSE : ClientPacketImpl<CM_DUEL_RESPONSE_TEMPLATE> 
	{
		/// <summary>
		/// The arguments pass unchanged to the base packet, and this class keeps no state of its
		/// own.
		/// </summary>
		public CM_DUEL_RESPONSE(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_DUEL_RESPONSE_TEMPLATE packetTemplate)
			: base(packetId, writeBuffer, protocol, packetTemplate)
		{}

		/// <summary>
		/// The body is a single bool that accepts or declines the duel.
		/// </summary>
		protected override void writeMe(CM_DUEL_RESPONSE_TEMPLATE packetTemplate)
		{
			writeBool(packetTemplate.accept);
		}
	}
}
