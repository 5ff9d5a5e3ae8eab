using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Client;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Facebook.CM
{
	/// <summary>
	/// Reports a finished Kongregate purchase. The packet id alone carries the meaning, and nothing
	/// about the item is sent.
	/// </summary>
	public class CM_KONGREGATE_PURCHASE : ClientPacketImpl<CM_KONGREGATE_PURCHASE_TEMPLATE>
	{
		public CM_KONGREGATE_PURCHASE (PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_KONGREGATE_PURCHASE_TEMPLATE packetTemplate) : base(packetId, writeBuffer, protocol, packetTemplate)
		{
			//empty packets do not need any wire protocol. they are simply sent like this
		}
		
		override protected void writeMe(CM_KONGREGATE_PURCHASE_TEMPLATE packetTemplate)
		{
			//empty packets do not need any wire protocol. they are simply sent like this
		}
	}
}

//TEMPLATE CLASS
namespace CalvoTra.DuelingBlades.Facebook.CM
{
	/// <summary>
	/// Has no fields, because the Kongregate packet has no payload.
	/// </summary>
	public class CM_KONGREGATE_PURCHASE_TEMPLATE : CalvoTra.UnityCommons.Network.Client.IClientPacketTemplate
	{
		public CM_KONGREGATE_PURCHASE_TEMPLATE ()
		{
		}
	}
}
