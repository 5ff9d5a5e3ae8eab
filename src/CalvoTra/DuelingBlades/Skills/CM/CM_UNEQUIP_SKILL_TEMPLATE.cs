/*
 * Holds the player class and skill id that CM_UNEQUIP_SKILL writes, the class as a byte and the id
 * as an int.
 */
using CalvoTra.DuelingBlades.Player;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.Skills.CM {

    public class CM_UNEQUIP_SKILL_TEMPLATE : IClientPacketTemplate {

        public PlayerClass PlayerClass;
        public int SkillId;

        public CM_UNEQUIP_SKILL_TEMPLATE(PlayerClass playerClass, int skillId) {
            PlayerClass = playerClass;
            SkillId = skillId;
        }
    }
}
