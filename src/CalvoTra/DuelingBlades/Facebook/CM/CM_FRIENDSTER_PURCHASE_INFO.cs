/*
 * Client packet that asks the server to start a Friendster purchase for one item identifier,
 * written as a single string. BrowserService.BuyItem triggers it through the server connection,
 * and the server's answer comes back as SM_FRIENDSTER_PURCHASE_INFO.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Client;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Facebook.CM
{
	public class CM_FRIENDSTER_PURCHASE : ClientPacketImpl<CM_FRIENDSTER_PURCHASE_TEMPLATE>
	{
		public CM_FRIENDSTER_PURCHASE (PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_FRIENDSTER_PURCHASE_TEMPLATE packetTemplate) : base(packetId, writeBuffer, protocol, packetTemplate)
		{
		}
		
		override protected void writeMe(CM_FRIENDSTER_PURCHASE_TEMPLATE packetTemplate)
		{
			// The item identifier is the only field, so the packet body is just this string.
			this.writeString(packetTemplate.FbItem);
		}
	}
}

//TEMPLATE CLASS
namespace CalvoTra.DuelingBlades.Facebook.CM
{
	/// <summary>
	/// Holds the item identifier between the caller and writeMe.
	/// </summary>
	public class CM_FRIENDSTER_PURCHASE_TEMPLATE : CalvoTra.UnityCommons.Network.Client.IClientPacketTemplate
	{
		public string FbItem;
		
		public CM_FRIENDSTER_PURCHASE_TEMPLATE (string fbItem)
		{
			this.FbItem = fbItem;
		}
	}
}
