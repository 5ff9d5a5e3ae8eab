/*
 * Client packet with no payload. Its template has no fields and writeMe writes nothing, so the
 * packet id alone carries the message that the new missions were viewed.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.Missions.CM {
    public class CM_VIEWED_NEW_MISSIONS : ClientPacketImpl<CM_VIEWED_NEW_MISSIONS_TEMPLATE> {
        public CM_VIEWED_NEW_MISSIONS(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol,
                                      CM_VIEWED_NEW_MISSIONS_TEMPLATE packetTemplate)
                : base(packetId, writeBuffer, protocol, packetTemplate) {
        }
        
        protected override void writeMe(CM_VIEWED_NEW_MISSIONS_TEMPLATE packetTemplate) {
        }
    }

    public class CM_VIEWED_NEW_MISSIONS_TEMPLATE : IClientPacketTemplate {
        public CM_VIEWED_NEW_MISSIONS_TEMPLATE() {
        }
    }
}
