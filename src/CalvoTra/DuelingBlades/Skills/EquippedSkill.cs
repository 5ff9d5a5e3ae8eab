/*
 * Pairs a skill template with the player class and slot it is equipped in. SM_SKILL_LIST_REQUEST
 * builds these from EquippedSkillData.
 */
using CalvoTra.DuelingBlades.Player;

namespace CalvoTra.DuelingBlades.Skills
{
    public class EquippedSkill
    {
        public readonly Skill Skill;
        public PlayerClass PlayerClass;
        public byte EquippedSlot;

        public EquippedSkill(Skill skill, PlayerClass playerClass, byte equippedSlot)
        {
            this.Skill = skill;
            this.PlayerClass = playerClass;
            this.EquippedSlot = equippedSlot;
        }
    }
}
