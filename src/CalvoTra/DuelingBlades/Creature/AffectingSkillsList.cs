/*
 * Keeps the skills affecting a creature, keyed by skill id, with a list of their icons, and starts
 * or stops each skill's duration effects on AffectedCreature as entries are added or removed.
 * SetAffectingSkills syncs to a new snapshot: known skills take the snapshot duration, new ones
 * are added and started, then skills missing from the snapshot or with duration at or below zero
 * are removed and stopped. AffectedCreature must be set before any add or remove, since the
 * effects receive it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Creature
{
    /// <summary>
    /// Container for <see cref="AffectingSkill"/>s that affect a <see cref="GameCreature"/>.
    /// <para>Tracks icons for display purposes and handles start/stop logic.</para>
    /// </summary>
    public class AffectingSkillsList
    {
        public GameCreature AffectedCreature;
        private Dictionary<int, AffectingSkill> affectingSkills = new Dictionary<int, AffectingSkill>();
        public List<Texture2D> AffectingSkillsIcons = new List<Texture2D>();
        public void SetAffectingSkills(List<AffectingSkill> newAffectingSkills)
        {
            UpdateAffectingSkills(newAffectingSkills);
            // Updating first means a skill new in the snapshot with duration 0 is added and
            // started, then removed and stopped in the same call.
            RemoveNotAffectingSkills(newAffectingSkills);
        }

        private void RemoveNotAffectingSkills(List<AffectingSkill> newAffectingSkills)
        {
            var skillIdsToRemove = new List<int>();
            foreach (var skill in this.affectingSkills.Values)
            {
                var stillAffecting = false;
                foreach (var newAffectingSkill in newAffectingSkills)
                {
                    // Matches by Skill reference, while the dictionary is keyed by SkillId.
                    if (newAffectingSkill.skill == skill.skill)
                    {
                        stillAffecting = true;
                        break;
                    }
                }

                if (stillAffecting)
                {
                    stillAffecting = skill.Duration > 0;
                }

                if (stillAffecting) continue;
                skillIdsToRemove.Add(skill.skill.SkillId);
            }

            foreach (var skillId in skillIdsToRemove)
            {
                RemoveAffectingSkill(skillId);
            }
        }

        private void UpdateAffectingSkills(List<AffectingSkill> newAffectingSkills)
        {
            foreach (var newAffectingSkill in newAffectingSkills)
            {
                if (this.affectingSkills.ContainsKey(newAffectingSkill.skill.SkillId))
                {
                    // The stored entry is kept; only its duration is copied from the snapshot.
                    this.affectingSkills[newAffectingSkill.skill.SkillId].Duration = newAffectingSkill.Duration;
                }
                else
                {
                    AddAffectingSkill(newAffectingSkill);
                }
            }
        }

        private void AddAffectingSkill(AffectingSkill newAS)
        {
            this.affectingSkills[newAS.skill.SkillId] = newAS;
            AffectingSkillsIcons.Add(newAS.skill.DurationEffects.SkillEffectsIcon);
            newAS.skill.DurationEffects.Start(AffectedCreature);
        }

        private void RemoveAffectingSkill(int idToRemove)
        {
            var affectingSkillToRemove = this.affectingSkills[idToRemove];
            this.affectingSkills.Remove(idToRemove);
            var skillEffectsIcon = affectingSkillToRemove.skill.DurationEffects.SkillEffectsIcon;
            // List.Remove drops only the first matching icon, so each removal takes out one entry
            // even when skills share an icon.
            this.AffectingSkillsIcons.Remove(skillEffectsIcon);
            affectingSkillToRemove.skill.DurationEffects.Stop(AffectedCreature);
        }

        public void StopAllAffectingSkills()
        {
            // Keys are copied first because RemoveAffectingSkill changes the dictionary while
            // looping.
            foreach (var id in this.affectingSkills.Keys.ToArray())
            {
                RemoveAffectingSkill(id);
            }
        }

    }
}
