/*
 * Use condition that passes only while the player's HP percent is strictly below the limit. For
 * example, a limit of 30 passes at 29 and fails at 30.
 */
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.DuelingBlades.Skills.UseConditions;

namespace CalvoTra.DuelingBlades.Skills.UseConditions
{

    public class MaxHpSkillUseCondition : SkillUseCondition
    {
        private int maxHp;

        public MaxHpSkillUseCondition (int maxHp)
        {
            this.maxHp = maxHp;
        }

        public bool CanBeUsedBy(GamePlayer player)
        {
            return player.BattleInfo.PlayerStatus.GetHpPercent() < maxHp;
        }
    }
}
