/*
 * Handles the server's skill list. It looks up each acquired skill id in the injected skill
 * templates, records ids not used before on the active player's PlayerSkills, and groups equipped
 * skills by player class in packet order. Finally it replaces the player's skill map and equipped
 * skills with the newly built collections.
 */
using System.Collections.Generic;
using CalvoTra.Duelingblades.Skills.SM;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.DuelingBlades.Skills.PacketData;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.Duelingblades.Skills.SM
{
    public class SM_SKILL_LIST_REQUEST : ServerRequestImpl<SM_SKILL_LIST>
    {
        /// <summary>
        /// Both dependencies are taken from the injector once, when the handler is created, not for
        /// each packet.
        /// </summary>
        private readonly SkillData skillData = DuelingBladesInjector.SkillData;
        private readonly CharactersDataContainer characterDataContainer = DuelingBladesInjector.CharactersDataContainer;

        public SM_SKILL_LIST_REQUEST()
        { }

        protected override void run(SM_SKILL_LIST serverPacket)
        {
            Dictionary<int, Skill> skills = new Dictionary<int, Skill>();

            PlayerSkills playerSkills = characterDataContainer.ActivePlayer.PlayerSkills;

            foreach (AquiredSkillData aquiredSkillData in serverPacket.SkillData)
            {
                Skill skill = skillData.SkillTemplates[aquiredSkillData.SkillId];
                // The map is keyed by the template's id, so a skill id repeated in the packet
                // keeps only one entry.
                skills[skill.SkillId] = skill;

                // The Contains check keeps the never-used list free of duplicates across repeated
                // lists. Ids already in it are not removed when a skill is now reported as used.
                if(!aquiredSkillData.HasUsedBefore && !playerSkills.SkillsNeverUsedBefore.Contains(aquiredSkillData.SkillId))
                {
                    playerSkills.SkillsNeverUsedBefore.Add(aquiredSkillData.SkillId);
                }

                UnityEngine.Debug.Log("Has aquired skill: " + skill + aquiredSkillData.HasUsedBefore);
            }

            Dictionary<PlayerClass, List<EquippedSkill>> equippedSkills = new Dictionary<PlayerClass, List<EquippedSkill>>();

            foreach (EquippedSkillData equippedSkillData in serverPacket.EquippedSkillData)
            {
                Skill skill = skillData.SkillTemplates[equippedSkillData.SkillId];
                List<EquippedSkill> equippedSkillSet;
                // The first skill of a class creates its list and later ones append, so each list
                // follows packet order.
                if (!equippedSkills.ContainsKey(equippedSkillData.PlayerClass))
                {
                    equippedSkills[equippedSkillData.PlayerClass] = equippedSkillSet = new List<EquippedSkill>();
                }
                else
                {
                    equippedSkillSet = equippedSkills[equippedSkillData.PlayerClass];
                }

                equippedSkillSet.Add(new EquippedSkill(skill, equippedSkillData.PlayerClass, equippedSkillData.EquippedSlot));
            }

            playerSkills.SetSkills(skills);
            playerSkills.EquippedSkills = equippedSkills;
        }
    }
}
