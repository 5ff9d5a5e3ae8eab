/*
 * Client packet asking to buy a skill; its body is the template's SkillId written as a single int,
 * while packet id, buffer and protocol pass through to ClientPacketImpl.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.Skills.CM {

    public class CM_BUY_SKILL : ClientPacketImpl<CM_BUY_SKILL_TEMPLATE> {

        public CM_BUY_SKILL(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_BUY_SKILL_TEMPLATE packetTemplate)
            : base(packetId, writeBuffer, protocol, packetTemplate) {
        }

	    protected override void writeMe(CM_BUY_SKILL_TEMPLATE packetTemplate) {
            writeInt(packetTemplate.SkillId);
	    }
    }
}
