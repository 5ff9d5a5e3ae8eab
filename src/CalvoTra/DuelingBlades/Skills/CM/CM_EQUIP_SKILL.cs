/*
 * Client packet equipping a skill. Its body is, in order, the player class as one byte, the skill
 * id as an int and the slot id as a byte, all taken from the template.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.Skills.CM {

    public class CM_EQUIP_SKILL : ClientPacketImpl<CM_EQUIP_SKILL_TEMPLATE> {

        public CM_EQUIP_SKILL(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_EQUIP_SKILL_TEMPLATE packetTemplate)
            : base(packetId, writeBuffer, protocol, packetTemplate) {
        }

        protected override void writeMe(CM_EQUIP_SKILL_TEMPLATE packetTemplate) {
            writeByte((byte)packetTemplate.PlayerClass);
            writeInt(packetTemplate.SkillId);
            writeByte(packetTemplate.SlotId);
        }
    }
}
