/*
 * Client request to use a skill. The base class tags it with the SKILL action type, and it writes
 * the skill id as an int and the direction as a short, then reads them back in the same order.
 */
using CalvoTra.DuelingBlades.BattleRoom.PacketData;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Skills.PacketData
{
	public class SkillActionRequest : ActionRequest
	{
		public int SkillId;
		public short Direction;

		public SkillActionRequest(int skillId, short direction)
			: base(Player.Action.ActionType.SKILL)
		{
			SkillId = skillId;
			Direction = direction;
		}

		public override void writeMe(IProtocol protocol, ByteBuffer writeBuffer)
		{
			protocol.writeInt(writeBuffer, SkillId);
			protocol.writeShort(writeBuffer, Direction);
		}

		public override void readMe(IProtocol protocol, ByteBuffer readBuffer)
		{
			SkillId = protocol.readInt(readBuffer);
			Direction = protocol.readShort(readBuffer);
		}
	}
}
