/*
 * Holds the skill id that CM_BUY_SKILL writes as its packet body.
 */
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.Skills.CM {

    public class CM_BUY_SKILL_TEMPLATE : IClientPacketTemplate {

        public int SkillId;

        public CM_BUY_SKILL_TEMPLATE(int skillId) {
            SkillId = skillId;
        }
    }
}
