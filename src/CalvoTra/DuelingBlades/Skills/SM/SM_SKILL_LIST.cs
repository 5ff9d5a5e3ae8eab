/*
 * Decodes a server message holding the player's acquired skills and then their equipped skills.
 * Each list is a short count followed by that many records, read through readPacketData.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Skills.PacketData;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.Duelingblades.Skills.SM
{
  public class SM_SKILL_LIST : ServerPacketImpl
  {
    public AquiredSkillData[] SkillData;
    public EquippedSkillData[] EquippedSkillData;

    public SM_SKILL_LIST(IConnection connection, IProtocol protocol, ByteBuffer readBuffer) : base(connection, protocol, readBuffer)
    {
    }

    public override void readPacket()
    {
      var skillCount = this.readShort();
      // A count of zero gives a zero-length array, so SkillData is empty rather than null.
      this.SkillData = new AquiredSkillData[skillCount];
      for (int i = 0; i < skillCount; i++)
      {
        this.SkillData[i] = this.readPacketData<AquiredSkillData>();
      }

      // The equipped count is read only after every acquired record has been consumed, because
      // both lists sit in order in one buffer.
      var equippedSkillCount = this.readShort();
      this.EquippedSkillData = new EquippedSkillData[equippedSkillCount];
      for(int i = 0; i < equippedSkillCount; i++)
      {
        this.EquippedSkillData[i] = this.readPacketData<EquippedSkillData>();
      }
    }
  }
}
