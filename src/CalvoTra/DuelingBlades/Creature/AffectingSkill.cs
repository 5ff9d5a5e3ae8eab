using CalvoTra.DuelingBlades.Skills;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Creature
{
    /// <summary>
    /// Tracks a Skill that is current applying to a <see cref="BattleRoom.BattleInfo.AffectingSkills"/>, and
    /// will remove it when has been running for its duration.
    /// </summary>
    public class AffectingSkill
    {
        /// <summary>
        /// Equality checks in AffectingSkillsList compare this reference, not the skill id.
        /// </summary>
        public readonly Skill skill;
        /// <summary>
        /// Mutable so a later update can change the remaining duration in place.
        /// </summary>
        public int Duration;

        public AffectingSkill(Skill skill, int duration)
        {
            this.skill = skill;
            this.Duration = duration;
        }

    }
}
