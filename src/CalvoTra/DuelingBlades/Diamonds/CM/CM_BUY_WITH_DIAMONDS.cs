/*
 * Defines the diamond purchase client packet: the template holds a commodity id, and writeMe puts
 * only that string into the packet body.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.Diamonds.CM
{
	public class CM_BUY_WITH_DIAMONDS : ClientPacketImpl<CM_BUY_WITH_DIAMONDS_TEMPLATE> 
	{
		public CM_BUY_WITH_DIAMONDS(PacketId packetId, ByteBuffer writeBuffer, 
				IProtocol protocol, CM_BUY_WITH_DIAMONDS_TEMPLATE packetTemplate)
			: base(packetId, writeBuffer, protocol, packetTemplate) {}

		/// <summary>
		/// The body is the commodity id alone; the server's result packet carries the same id, and
		/// the purchase service uses it to match the result.
		/// </summary>
		protected override void writeMe(CM_BUY_WITH_DIAMONDS_TEMPLATE packetTemplate)
		{
			writeString(packetTemplate.CommodityId);
		}
	}

	public class CM_BUY_WITH_DIAMONDS_TEMPLATE : IClientPacketTemplate 
	{
		/// <summary>
		/// readonly, so the id cannot change between construction and writing.
		/// </summary>
		public readonly string CommodityId;

		public CM_BUY_WITH_DIAMONDS_TEMPLATE(string commodityId)
		{
			CommodityId = commodityId;
		}
	}
}
