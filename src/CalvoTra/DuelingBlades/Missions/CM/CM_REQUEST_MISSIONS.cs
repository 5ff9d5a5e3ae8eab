/*
 * Client packet that requests the mission list. Its template has no fields, so writeMe writes
 * nothing, and only the packet id and the base class's framing say what is being asked.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.Missions.CM {
    public class CM_REQUEST_MISSIONS : ClientPacketImpl<CM_REQUEST_MISSIONS_TEMPLATE> {
        public CM_REQUEST_MISSIONS(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol,
                                      CM_REQUEST_MISSIONS_TEMPLATE packetTemplate)
                : base(packetId, writeBuffer, protocol, packetTemplate) {
        }
        
        protected override void writeMe(CM_REQUEST_MISSIONS_TEMPLATE packetTemplate) {
            // We don't need any properties
        }
    }

    public class CM_REQUEST_MISSIONS_TEMPLATE : IClientPacketTemplate {
        public CM_REQUEST_MISSIONS_TEMPLATE() {
        }
    }
}
