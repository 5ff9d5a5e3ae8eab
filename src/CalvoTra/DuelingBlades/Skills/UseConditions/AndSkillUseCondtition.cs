/*
 * Combines skill use conditions with logical AND. Every condition must pass for the player,
 * checking stops at the first failure, and conditions can be given as a list or added one at a
 * time.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.DuelingBlades.Skills.UseConditions;

namespace CalvoTra.DuelingBlades.Skills.UseConditions
{

    public class AndSkillUseCondtition : SkillUseCondition
    {
        public List<SkillUseCondition> Conditions;

        public AndSkillUseCondtition() { }

        public AndSkillUseCondtition(SkillUseCondition condition) 
        {
            AddCondition(condition);
        }

        public AndSkillUseCondtition(List<SkillUseCondition> conditions)
        {
            // The caller's list itself is kept, so later changes to it affect this condition.
            Conditions = conditions;
        }

        public void AddCondition(SkillUseCondition condition)
        {
            if (Conditions == null)
            {
                Conditions = new List<SkillUseCondition>();
            }
            Conditions.Add(condition);
        }

        public bool CanBeUsedBy(GamePlayer player)
        {
            // An empty list passes. A null list, left by the parameterless constructor when
            // nothing is added, throws here.
            foreach (SkillUseCondition condition in Conditions)
            {
                if (!condition.CanBeUsedBy(player))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
