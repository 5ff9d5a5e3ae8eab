/*
 * Use condition that requires current EP of at least MinEp, inclusive, so MinEp 20 passes at 20
 * EP. Skill.GetEpCost also sums this value as the skill's cost.
 */
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.DuelingBlades.Skills.UseConditions;

namespace CalvoTra.DuelingBlades.Skills.UseConditions
{

    public class MinEpSkillUseCondition : SkillUseCondition
    {
        public int MinEp;

        public MinEpSkillUseCondition (int minEp)
        {
            MinEp = minEp;
        }

        public bool CanBeUsedBy(GamePlayer player)
        {
            return player.BattleInfo.PlayerStatus.CurrentEp >= MinEp;
        }
    }
}
