/*
 * Use condition that rejects every player, so a skill holding it never passes CanBeUsed.
 */
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.DuelingBlades.Skills.UseConditions;

namespace CalvoTra.DuelingBlades.Skills.UseConditions
{

	public class NoUseCondition : SkillUseCondition
    {

        public NoUseCondition() {}

        public bool CanBeUsedBy(GamePlayer player)
        {
            return false;
        }
    }
}
