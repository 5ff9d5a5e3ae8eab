/*
 * Preloading packet that requests the character load. Its body is one bool from the template
 * saying whether the client needs full information.
 */
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;
using CalvoTra.DuelingBlades.Network;

namespace CalvoTra.DuelingBlades.StartupPage.CM {
	public class CM_LOAD_CHARACTER : ClientPacketImpl<CM_LOAD_CHARACTER_TEMPLATE>, PreloadingPacket {
		
		public CM_LOAD_CHARACTER(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_LOAD_CHARACTER_TEMPLATE packetTemplate) : base(packetId, writeBuffer, protocol, packetTemplate){}

		protected override void writeMe(CM_LOAD_CHARACTER_TEMPLATE packetTemplate) {
			writeBool(packetTemplate.clientNeedsFullInfo);
		}
		
	}
}
