/*
 * Client packet requesting the skill list; writeMe adds nothing, so the request has no body beyond
 * whatever ClientPacketImpl itself writes.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.Skills.CM {

    public class CM_REQUEST_SKILLS : ClientPacketImpl<CM_REQUEST_SKILLS_TEMPLATE> {

        public CM_REQUEST_SKILLS(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_REQUEST_SKILLS_TEMPLATE packetTemplate)
            : base(packetId, writeBuffer, protocol, packetTemplate) {

        }

        protected override void writeMe(CM_REQUEST_SKILLS_TEMPLATE packetTemplate) {

        }
    }
}
