/*
 * Skill that also carries a hit animation event name and a hit delay. Every other constructor
 * argument is passed through to Skill in the same order, and PhysicalSkill builds on this class
 * with range and angle rules.
 */
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Skills.Effects.DurationEffects;
using CalvoTra.DuelingBlades.Skills.UseConditions;

namespace CalvoTra.DuelingBlades.Skills
{
	public class GenericHitSkill : Skill
	{
		public readonly string HitAnimationEventName;
		/// <summary>
		/// Read-only once constructed; this class only stores it.
		/// </summary>
		public readonly float HitDelay;

		public GenericHitSkill(int skillId, string name, string description, string animationEventName, float skillExecutionTime, SkillUseCondition useCondition, PlayerClass playerClass, string textureIconName, int buyCost, int levelRequirement, SkillDurationEffects durationEffects, string hitAnimationEventName, float hitDelay, bool beforeMovement, bool blockMovement)
			: base(skillId, name, description, animationEventName, skillExecutionTime, useCondition, playerClass, textureIconName, buyCost, levelRequirement, durationEffects, beforeMovement, blockMovement)
		{
			HitAnimationEventName = hitAnimationEventName;
			HitDelay = hitDelay;
		}

	}
}
