/*
 * Holds the skills a player has learned, keyed by skill id, and for each class the list of skills
 * placed in slots. Setting or adding learned skills calls the global SkillListChanged
 * notification; equipped lists change without one. getEquippedSkills stores an empty list for a
 * class on its first request, so callers always get the live list and can edit it in place.
 */
using CalvoTra.DuelingBlades.Skills;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Player
{
    public class PlayerSkills
    {
        private Dictionary<int, Skill> skills = new Dictionary<int, Skill>();
        private Dictionary<PlayerClass, List<EquippedSkill>> equippedSkills = new Dictionary<PlayerClass, List<EquippedSkill>>();

        public readonly List<int> SkillsNeverUsedBefore = new List<int>();

        public int SkillsCount
        {
            get { return skills.Count; }
        }

        public void SetSkills(Dictionary<int, Skill> skills)
        {
            // Keeps the caller's dictionary itself rather than a copy.
            this.skills = skills;
            GlobalEventManager.SkillListChanged();
        }

        public void AddSkill(Skill skill)
        {
            // A skill with the same id replaces the existing one.
            skills[skill.SkillId] = skill;
            GlobalEventManager.SkillListChanged();
        }

        public List<Skill> GetSkills()
        {
            return skills.Values.ToList();
        }

        public bool HasSkill(int skillId)
        {
            return skills.ContainsKey(skillId);
        }

        public Skill GetSkill(int skillId)
        {
            // Throws KeyNotFoundException for an unknown id; HasSkill checks first.
            return skills[skillId];
        }

        public Dictionary<PlayerClass, List<EquippedSkill>> EquippedSkills
        {
            // Write-only. It replaces the whole per-class map, and the lists in the new map become
            // the ones that get edited.
            set { equippedSkills = value; }
        }

        public List<EquippedSkill> getEquippedSkills(PlayerClass playerClass)
        {
            List<EquippedSkill> equipped;
            if (!equippedSkills.ContainsKey(playerClass))
            {
                equipped = new List<EquippedSkill>();
                equippedSkills[playerClass] = equipped;
            }
            else
            {
                equipped = equippedSkills[playerClass];
            }
            return equipped;
        }

        public bool HasSkillEquipped(PlayerClass playerClass, int skillId)
        {
            var hasSkillEquipped = false;
            foreach (var equippedSkill in getEquippedSkills(playerClass))
            {
                // Stops at the first match and logs its name as a warning.
                if (equippedSkill.Skill.SkillId != skillId) continue;
                Debug.LogWarning(" === Equipped Skill === " + equippedSkill.Skill.Name);
                hasSkillEquipped = true;
                break;
            }

            return hasSkillEquipped;
        }
    }
}
