/*
 * Client packet that reports a posted feed to the server. writeMe writes the feed id as a string
 * and then the WallPostType as a single byte. The template class carries those two values from
 * FacebookContainer.OnFeedPosted's data into the packet, and the server must read the fields in
 * the same order.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Client;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Facebook.CM
{
	public class CM_FB_FEED_POSTED : ClientPacketImpl<CM_FB_FEED_POSTED_TEMPLATE>
	{
		public CM_FB_FEED_POSTED (PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_FB_FEED_POSTED_TEMPLATE packetTemplate) : base(packetId, writeBuffer, protocol, packetTemplate)
		{
		}
		
		override protected void writeMe(CM_FB_FEED_POSTED_TEMPLATE packetTemplate)
		{
			// Field order on the wire is feed id first, then type; swapping these lines would
			// change the packet layout.
			this.writeString(packetTemplate.feedId);
			// The enum is cast to one byte, so only its low eight bits are sent.
			this.writeByte((byte) packetTemplate.feedType);
		}
	}
}

//TEMPLATE CLASS
namespace CalvoTra.DuelingBlades.Facebook.CM
{
	/// <summary>
	/// Plain value holder filled by the caller and read once by writeMe.
	/// </summary>
	public class CM_FB_FEED_POSTED_TEMPLATE : CalvoTra.UnityCommons.Network.Client.IClientPacketTemplate
	{
		public string feedId;
		public WallPostType feedType;
		
		public CM_FB_FEED_POSTED_TEMPLATE (string feedId, WallPostType feedType)
		{
			this.feedId = feedId;
			this.feedType = feedType;
		}
	}
}
