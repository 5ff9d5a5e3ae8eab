/*
 * Holds a request id and the ids of the invited friends for a client packet; the array reference
 * is stored as given, not copied.
 */
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.BattleLobby.CM
{
	public class CM_FRIENDS_INVITED_TEMPLATE : IClientPacketTemplate 
	{
		public long[] friendIds;
		public long requestId;
		public CM_FRIENDS_INVITED_TEMPLATE(long requestId, long[] friendIds)
		{
			this.requestId = requestId;
			this.friendIds = friendIds;
		}
	}
}
