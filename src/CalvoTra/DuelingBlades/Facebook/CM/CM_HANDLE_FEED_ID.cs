/*
 * Client packet that forwards a feed id to the server as a single string.
 * FacebookContainer.HandleFeedId receives the id from the hosting page and passes it through the
 * server connection, and the template class carries the value into writeMe.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Client;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Facebook.CM
{
	public class CM_HANDLE_FEED_ID : ClientPacketImpl<CM_HANDLE_FEED_ID_TEMPLATE>
	{
		public CM_HANDLE_FEED_ID (PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_HANDLE_FEED_ID_TEMPLATE packetTemplate) : base(packetId, writeBuffer, protocol, packetTemplate)
		{
		}
		
		override protected void writeMe(CM_HANDLE_FEED_ID_TEMPLATE packetTemplate)
		{
			// The feed id is written unchanged; an id made by GenerateFeedId looks like
			// "42_<ticks>".
			this.writeString(packetTemplate.feedId);
		}
	}
}

//TEMPLATE CLASS
namespace CalvoTra.DuelingBlades.Facebook.CM
{
	/// <summary>
	/// Holds the feed id until the packet writes it.
	/// </summary>
	public class CM_HANDLE_FEED_ID_TEMPLATE : CalvoTra.UnityCommons.Network.Client.IClientPacketTemplate
	{
		public string feedId;
		
		public CM_HANDLE_FEED_ID_TEMPLATE (string feedId)
		{
			this.feedId = feedId;
		}
	}
}
