/*
 * Defines an outgoing class progression info packet with no body: writeMe adds no bytes, and its
 * empty template serves only as the type argument ClientPacketImpl requires.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.ClassTree.CM {
    public class CM_CLASS_PROGRESSION_INFO : ClientPacketImpl<CM_CLASS_PROGRESSION_INFO_TEMPLATE> {

        public CM_CLASS_PROGRESSION_INFO(PacketId packetId, ByteBuffer writeBuffer,
                                         IProtocol protocol, CM_CLASS_PROGRESSION_INFO_TEMPLATE packetTemplate)
                                        : base(packetId, writeBuffer, protocol, packetTemplate) {
        }

        /// <summary>
        /// The template passed in is not read.
        /// </summary>
        protected override void writeMe(CM_CLASS_PROGRESSION_INFO_TEMPLATE packetTemplate) {
        }

    }

    public class CM_CLASS_PROGRESSION_INFO_TEMPLATE : IClientPacketTemplate {
    }
}
