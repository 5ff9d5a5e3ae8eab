/*
 * Access to the active player plus skill slot management: equip, swap between slots, unequip and
 * list, along with class switching and events for class change and slot unlock.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Skills;

namespace CalvoTra.DuelingBlades.Player
{
    public interface PlayerService
    {
        event OnClassChange OnClassChanged;
        event OnSkillSlotUnlocked OnSkillSlotUnlocked;

        GamePlayer ActivePlayer { get; }

        EquippedSkill EquipSkill(int skillId, byte slotId);

        EquippedSkill SwapEquippedSkill(int skillId, byte oldSlot, byte slotId);

        List<EquippedSkill> GetEquippedSkills();

        void UnequipSkill(byte slotId);

        void SetActiveClass(PlayerClass playerClass);

        /// <summary>
        /// Takes the same byte level that OnSkillSlotUnlocked carries.
        /// </summary>
        void UpdateEquippedSkillUnlock(byte newLevel);
    }
}
