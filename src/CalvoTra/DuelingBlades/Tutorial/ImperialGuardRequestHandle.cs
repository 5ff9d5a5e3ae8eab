/*
 * Request handler that returns a new SkillActionRequest on every call, built from the fixed skill
 * id and direction given at construction.
 */
using CalvoTra.DuelingBlades.Player.Control;
using CalvoTra.DuelingBlades.Skills.PacketData;

namespace CalvoTra.DuelingBlades.Tutorial
{
	public class ImperialGuardRequestHandle : TutorialRequestHandler
	{
		private readonly int skillId;
		private readonly short direction;

		public ImperialGuardRequestHandle(int skillId, short direction)
		{
			this.skillId = skillId;
			this.direction = direction;
		}

		public override SkillActionRequest GetSkillRequest()
		{
			return new SkillActionRequest(skillId, direction);
		}
	}
}
