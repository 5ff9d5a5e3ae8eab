/*
 * Hit skill with its own attack range and angle. Each value either overrides the caller's default
 * or, when set to -1, adds a modifier to that default, and the result is clamped to a usable
 * range.
 */
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Skills.Effects.DurationEffects;
using CalvoTra.DuelingBlades.Skills.UseConditions;

namespace CalvoTra.DuelingBlades.Skills
{
	public class PhysicalSkill : GenericHitSkill
	{
		private readonly short AttackAngle;
		private readonly short AttackAngleAdd;
		public readonly short CritAttackAngleAdd;
		private readonly float AttackRange;
		private readonly float AttackRangeAdd;
		public readonly SkillType SkillType;

		public PhysicalSkill(int skillId, string name, string description, string animationEventName, float skillExecutionTime, SkillUseCondition useCondition, PlayerClass playerClass, string textureIconName, int buyCost, int levelRequirement, SkillDurationEffects durationEffects, string hitAnimationEventName, float hitDelay, SkillType skillType, float attackRange, float attackRangeAdd, short attackAngle, short attackAngleAdd, short critAttackAngleAdd, bool beforeMovement, bool blockMovement)
			: base(skillId, name, description, animationEventName, skillExecutionTime, useCondition, playerClass, textureIconName, buyCost, levelRequirement, durationEffects, hitAnimationEventName, hitDelay, beforeMovement, blockMovement)
		{
			AttackRange = attackRange;
			AttackRangeAdd = attackRangeAdd;
			AttackAngle = attackAngle;
			AttackAngleAdd = attackAngleAdd;
			CritAttackAngleAdd = critAttackAngleAdd;
			SkillType = skillType;
		}

		public float CalculateAttackRange(float defaultRange)
		{
			// A value of -1 selects default plus modifier: with default 2.5 and add -3, the sum
			// -0.5 is raised to 0. Any other stored range is used as is, still floored at 0.
			float attackRange = AttackRange == -1 ? defaultRange + AttackRangeAdd : AttackRange;
			if (attackRange < 0)
			{
				attackRange = 0;
			}
			return attackRange;
		}

		public short CalculateAttackAngle(short defaultAngle)
		{
			// The sum is cast to short before being clamped to 0..360. For example, default 90
			// with add 45 gives 135, and a fixed angle of 400 becomes 360.
			short attackAngle = (short)(AttackAngle == -1 ? defaultAngle + AttackAngleAdd : AttackAngle);
			if (attackAngle > 360)
			{
				attackAngle = 360;
			}
			if (attackAngle < 0)
			{
				attackAngle = 0;
			}
			return attackAngle;
		}

	}
}
