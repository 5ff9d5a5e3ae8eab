/*
 * Wire form of one equipped skill: an int skill id, the player class and a byte slot, read and
 * written in that order. SM_SKILL_LIST_REQUEST turns each one into an EquippedSkill.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Skills.PacketData
{
    public class EquippedSkillData : IPacketData
    {
        public int SkillId;
        public PlayerClass PlayerClass;
        public byte EquippedSlot;

        public EquippedSkillData(int skillId, PlayerClass playerClass, byte equippedSlot)
		{
			SkillId = skillId;
			PlayerClass = playerClass;
			EquippedSlot = equippedSlot;
		}

		public EquippedSkillData()
		{
		}

		public void readMe(IProtocol protocol, ByteBuffer readBuffer)
		{
			SkillId = protocol.readInt(readBuffer);
			PlayerClass = (PlayerClass)protocol.readEnum(readBuffer, typeof(PlayerClass));
			EquippedSlot = protocol.readByte(readBuffer);
		}

		public void writeMe(IProtocol protocol, ByteBuffer writeBuffer)
		{
			protocol.writeInt(writeBuffer, SkillId);
			// The class is written as a single byte, so its enum values must fit in 0 to 255 to
			// survive the cast.
			protocol.writeByte(writeBuffer, (byte)PlayerClass);
			protocol.writeByte(writeBuffer, EquippedSlot);
		}
    }
}
