/*
 * Manages the active player's equipped skill slots and class, fetching the player from
 * characterDataContainer on every call. Skill methods edit, in place, the list that
 * getEquippedSkills returns for the class read from the player's current class template. Those
 * edits therefore persist in PlayerSkills, and after SetActiveClass they apply to the new class's
 * list. Slot unlocks and class changes raise events; skill slot edits do not.
 */
using System.Collections.Generic;
using System.Linq;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Skills;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Player
{
    public class PlayerServiceImpl : PlayerService
    {
        public CharactersDataContainer characterDataContainer;
        public PlayerClassData playerClassData;

        public GamePlayer ActivePlayer
        {
            get { return characterDataContainer.ActivePlayer; }
        }

        public event OnClassChange OnClassChanged;
        public event OnSkillSlotUnlocked OnSkillSlotUnlocked;

        public void UpdateEquippedSkillUnlock(byte newLevel)
        {
            var playerCommonData = characterDataContainer.ActivePlayer.PlayerCommonData;
            // The level is stored before the event is raised, so handlers read the new value.
            playerCommonData.SkillEquipLevel = newLevel;
            if (OnSkillSlotUnlocked != null)
            {
                OnSkillSlotUnlocked(newLevel);
            }
        }

        public EquippedSkill EquipSkill(int skillId, byte slotId)
        {
            var player = characterDataContainer.ActivePlayer;
            var playerSkills = player.PlayerSkills;
            var playerClass = player.PlayerCommonData.PlayerClassTemplate.PlayerClass;

            var equippedSkills = playerSkills.getEquippedSkills(playerClass);

            // Clearing the slot first keeps one skill per slot: if slot 2 holds skill 10,
            // equipping skill 11 there drops 10.
            equippedSkills.RemoveAll((es) => es.EquippedSlot == slotId);

            // GetSkill throws KeyNotFoundException for a skill the player has not learned; by then
            // the slot has already been cleared.
            var newEquippedSkill = new EquippedSkill(playerSkills.GetSkill(skillId), playerClass, slotId);

            equippedSkills.Add(newEquippedSkill);

            return newEquippedSkill;
        }

        public EquippedSkill SwapEquippedSkill(int skillId, byte oldSlot, byte slotId)
        {
            var player = characterDataContainer.ActivePlayer;
            var playerSkills = player.PlayerSkills;
            var playerClass = player.PlayerCommonData.PlayerClassTemplate.PlayerClass;

            // if the skill to swap with is in the new slot, move it to the old slot
            var equippedSkills = playerSkills.getEquippedSkills(playerClass);
            // Example: skill 5 is in slot 1 and skill 8 in slot 3. Swapping 5 into slot 3 first
            // moves 8 to slot 1, then moves 5 to slot 3.
            var skillToSwapWith = equippedSkills.FirstOrDefault((es) => es.EquippedSlot == slotId);
            if (skillToSwapWith != null)
            {
                skillToSwapWith.EquippedSlot = oldSlot;
            }

            // move the skill to the new slot
            var newEquippedSkill = equippedSkills.FirstOrDefault((es) => es.Skill.SkillId == skillId);
            newEquippedSkill.EquippedSlot = slotId;
            return newEquippedSkill;
        }

        public List<EquippedSkill> GetEquippedSkills()
        {
            return ActivePlayer.GetEquippedSkills();
        }

        public void UnequipSkill(byte slotId)
        {
            var player = characterDataContainer.ActivePlayer;
            var playerClass = player.PlayerCommonData.PlayerClassTemplate.PlayerClass;
            var equippedSkills = player.PlayerSkills.getEquippedSkills(playerClass);
            equippedSkills.RemoveAll((es) => es.EquippedSlot == slotId);
        }

        public void SetActiveClass(PlayerClass playerClass)
        {
            // The template is set before OnClassChanged fires, so handlers see the new class.
            var playerClassTemplate = playerClassData.GetPlayerClassTemplate(playerClass);
            ActivePlayer.PlayerCommonData.SetPlayerClassTemplate(playerClassTemplate);

            if (OnClassChanged != null)
            {
                OnClassChanged(playerClass);
            }
        }
    }
}
