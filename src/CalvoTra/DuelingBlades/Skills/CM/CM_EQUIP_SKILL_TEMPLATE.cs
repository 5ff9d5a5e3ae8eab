/*
 * Carries the player class, skill id and slot that CM_EQUIP_SKILL serializes; the class goes out
 * as a single byte.
 */
using CalvoTra.DuelingBlades.Player;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.Skills.CM {

    public class CM_EQUIP_SKILL_TEMPLATE : IClientPacketTemplate {

        public PlayerClass PlayerClass;
        public int SkillId;
        public byte SlotId;

        public CM_EQUIP_SKILL_TEMPLATE(PlayerClass playerClass, int skillId, byte slotId) {
            PlayerClass = playerClass;
            SkillId = skillId;
            SlotId = slotId;
        }
    }
}
