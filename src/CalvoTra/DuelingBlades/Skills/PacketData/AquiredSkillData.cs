/*
 * Wire form of one acquired skill: an int skill id followed by a bool that says whether it has
 * been used, read and written in that same order.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Skills.PacketData
{
    public class AquiredSkillData : IPacketData
    {
        public int SkillId;
        public bool HasUsedBefore;

        /// <summary>
        /// HasUsedBefore stays false with this constructor.
        /// </summary>
        public AquiredSkillData(int skillId)
        {
            SkillId = skillId;
        }

        public AquiredSkillData()
        {
        }

        public virtual void writeMe(IProtocol protocol, ByteBuffer writeBuffer)
        {
            protocol.writeInt(writeBuffer, SkillId);
            protocol.writeBool(writeBuffer, HasUsedBefore);
        }

        public virtual void readMe(IProtocol protocol, ByteBuffer readBuffer)
        {
            SkillId = protocol.readInt(readBuffer);
            HasUsedBefore = protocol.readBool(readBuffer);
        }
        
    }
}
