/*
 * Server result for a skill action. It reads the rotation, the result code and the skill id, and
 * on success a short count followed by that many per-target SkillEffectedInfo entries.
 */
using CalvoTra.DuelingBlades.BattleRoom.PacketData;
using CalvoTra.DuelingBlades.Network;

namespace CalvoTra.DuelingBlades.Skills.PacketData
{

    public class SkillActionResult : IPacketData, ActionResult
    {
        public short Rotation;
        public SkillResult SkillResult;
        public int SkillId;

        public SkillEffectedInfo[] SkillResultInfo;

        public SkillActionResult() { }

        public void writeMe(IProtocol protocol, CalvoTra.UnityCommons.Network.Buffer.ByteBuffer writeBuffer)
        {

        }

        public void readMe(IProtocol protocol, CalvoTra.UnityCommons.Network.Buffer.ByteBuffer readBuffer)
        {
            Rotation = protocol.readShort(readBuffer);
            SkillResult = (SkillResult)protocol.readEnum(readBuffer, typeof(SkillResult));
            SkillId = protocol.readInt(readBuffer);

            // For any result other than SUCCESS no count is read and SkillResultInfo stays null,
            // so readers must check for null. On success with a count of 0 it is an empty array.
            if (SkillResult == SkillResult.SUCCESS)
            {
                short length = protocol.readShort(readBuffer);
                SkillResultInfo = new SkillEffectedInfo[length];
                for (int i = 0; i < length; i++)
                {
                    SkillResultInfo[i] = protocol.readPacketData<SkillEffectedInfo>(readBuffer);
                }
            }
        }
    }

}
