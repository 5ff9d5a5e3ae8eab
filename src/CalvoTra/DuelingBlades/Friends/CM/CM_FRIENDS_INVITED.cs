/*
 * Serializes a friends-invited client packet: the request id as a long, then the number of friend
 * ids as a short, then each id as a long.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;
using CalvoTra.DuelingBlades.BattleLobby.CM;

namespace CalvoTra.DuelingBlades.Friends.CM
{
	public class CM_FRIENDS_INVITED : ClientPacketImpl<CM_FRIENDS_INVITED_TEMPLATE> 
	{
		public CM_FRIENDS_INVITED(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_FRIENDS_INVITED_TEMPLATE packetTemplate)
			: base(packetId, writeBuffer, protocol, packetTemplate)
		{}

		protected override void writeMe(CM_FRIENDS_INVITED_TEMPLATE packet)
		{
			writeLong(packet.requestId);
			// The count comes before the ids so the reader knows how many longs follow; for
			// example, ids {7, 9} give 2, 7, 9 after the request id. A null array throws here.
			writeShort(packet.friendIds.Length);
			for(int i=0; i<packet.friendIds.Length; i++)
			{
				writeLong(packet.friendIds[i]);
			}
		}
	}
}
