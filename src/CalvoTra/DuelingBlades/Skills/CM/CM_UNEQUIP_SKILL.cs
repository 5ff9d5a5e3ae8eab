/*
 * Client packet unequipping a skill. Its body is the player class as one byte followed by the
 * skill id as an int, with no slot, unlike the equip packet.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.Skills.CM {

    public class CM_UNEQUIP_SKILL : ClientPacketImpl<CM_UNEQUIP_SKILL_TEMPLATE> {

        public CM_UNEQUIP_SKILL(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_UNEQUIP_SKILL_TEMPLATE packetTemplate)
            : base(packetId, writeBuffer, protocol, packetTemplate) {
        }

        protected override void writeMe(CM_UNEQUIP_SKILL_TEMPLATE packetTemplate) {
            writeByte((byte)packetTemplate.PlayerClass);
			writeInt(packetTemplate.SkillId);
        }
    }
}
