/*
 * Client pong message: writeMe adds nothing, so the packet has no body beyond whatever the base
 * packet class writes, and its template has no fields.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.Duelingblades.Network.CM {
    class CM_PONG : ClientPacketImpl<CM_PONG_TEMPLATE> {
        public CM_PONG( PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_PONG_TEMPLATE packetTemplate ) : base( packetId, writeBuffer, protocol, packetTemplate ) {
        }

        protected override void writeMe( CM_PONG_TEMPLATE packetTemplate ) {
        }
    }

    public class CM_PONG_TEMPLATE : IClientPacketTemplate {
    }
}
