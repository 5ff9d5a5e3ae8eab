/*
 * Client packet that asks the server to check a character name. Its whole body is the template's
 * Name, written as one string.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.PlayerCreate.CM {
	public class CM_VALIDATE_NAME : ClientPacketImpl<CM_VALIDATE_NAME_TEMPLATE> {
		
		public CM_VALIDATE_NAME(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_VALIDATE_NAME_TEMPLATE packetTemplate) : base(packetId, writeBuffer, protocol, packetTemplate){}

		protected override void writeMe(CM_VALIDATE_NAME_TEMPLATE packetTemplate) {
			writeString(packetTemplate.Name);
		}
		
	}
}
