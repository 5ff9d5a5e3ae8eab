using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Client;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.StartupPage.CM
{
	/// <summary>
	/// Asks the server for the character list. The packet id alone is the request.
	/// </summary>
	public class CM_REQUEST_CHARACTER_LIST : ClientPacketImpl<CM_REQUEST_CHARACTER_LIST_TEMPLATE>
	{
		public CM_REQUEST_CHARACTER_LIST (PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_REQUEST_CHARACTER_LIST_TEMPLATE packetTemplate) : base(packetId, writeBuffer, protocol, packetTemplate)
		{
			//empty packets do not need any wire protocol. they are simply sent like this
		}
		
		override protected void writeMe(CM_REQUEST_CHARACTER_LIST_TEMPLATE packetTemplate)
		{
			//empty packets do not need any wire protocol. they are simply sent like this
		}
	}
}

//TEMPLATE CLASS
namespace CalvoTra.DuelingBlades.StartupPage.CM
{
	/// <summary>
	/// Has no fields, because this request carries no data.
	/// </summary>
	public class CM_REQUEST_CHARACTER_LIST_TEMPLATE : CalvoTra.UnityCommons.Network.Client.IClientPacketTemplate
	{
		public CM_REQUEST_CHARACTER_LIST_TEMPLATE ()
		{
		}
	}
}
