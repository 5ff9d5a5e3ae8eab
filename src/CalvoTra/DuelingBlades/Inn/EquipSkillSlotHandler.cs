/*
 * Represents one skill slot and turns equip, swap and unequip requests into server calls. Local
 * state changes only after the server answers. EquipSkill stores the requested skill id, and for a
 * swap SwapSkillsWithSlot also stores the other slot, in fields before sending.
 * EquippedResponseHandler reads those fields later to update PlayerService and the EquippedSkill
 * of this slot, or of both slots. The fields hold one pending request at a time, so a new equip
 * sent before a response arrives replaces them. CompareTo orders slots by equipped class first,
 * then owned classes, then by class value descending.
 */
using System;
using UnityEngine;
using CalvoTra.DuelingBlades.Inn.SliderItems;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades.Network.ResponseService;
using CalvoTra.DuelingBlades.Popup_Window;

namespace CalvoTra.DuelingBlades.Inn
{
    public class EquipSkillSlotHandler : IComparable<IClassedItem>, IClassedItem, IItemSlider
    {
        private readonly PlayerService playerService;

        private readonly PopupService popupService;

        private readonly IServerConnectionService serverConnectionService;

        public readonly byte SlotId;

        public EquippedSkill EquippedSkill;

        /// <summary>
        /// The skill id from the last equip request, read back by EquippedResponseHandler when the
        /// server answers.
        /// </summary>
        private int cachedEquipSkillId;

        /// <summary>
        /// Set only by SwapSkillsWithSlot. It is cleared after every equip response, so a later
        /// plain equip is not handled as a swap.
        /// </summary>
        private EquipSkillSlotHandler cachedSwapEquipSlot;

        private static readonly string EQUIP_ERROR_TEXT_OPTION = "Server error occurred when equipping the skill. Please try again.";

        private static readonly string UNEQUIP_ERROR_TEXT_OPTION = "Server error occurred when unequipping the skill. Please try again.";

        public EquipSkillSlotHandler(PlayerService playerService, PopupService popupService, IServerConnectionService serverConnectionService,
            byte slotId, EquippedSkill equippedSkill)
        {
            this.playerService = playerService;
            this.popupService = popupService;
            this.serverConnectionService = serverConnectionService;

            this.SlotId = slotId;
            this.EquippedSkill = equippedSkill;
        }

        /// <summary>
        /// Loaded from Resources once, when the type is initialised, and shared by every slot.
        /// </summary>
        private static readonly Texture2D noEquipSkillImage = (Texture2D)UnityEngine.Resources.Load("Textures/SkillIcons/Skill_icon_empty", typeof(Texture2D));

        public Texture2D SkillIcon
        {
            get
            {
                // A filled slot returns null here; its icon is available only by name through
                // GetIconName.
                return EquippedSkill == null ? noEquipSkillImage : null;
            }
        }

        public bool HasSkill()
        {
            return EquippedSkill != null;
        }

        /// <summary>
        /// The other slot must hold a skill, because its EquippedSkill.Skill is read directly. The
        /// exchange of the two slots' skills happens only in the success response.
        /// </summary>
        public bool SwapSkillsWithSlot(EquipSkillSlotHandler otherSlotHandler)
        {
            this.cachedSwapEquipSlot = otherSlotHandler;
            return EquipSkill(otherSlotHandler.EquippedSkill.Skill);
        }

        public bool EquipSkill(Skill skill)
        {
            bool didEquipSkill = false;
            // Returns false without contacting the server when skill is null or is already the
            // skill in this slot. A true result means the request was sent, not that it succeeded.
            if (skill != null && canHandleDroppedSkill(skill))
            {
                GamePlayer activePlayer = this.playerService.ActivePlayer;
                this.cachedEquipSkillId = skill.SkillId;
                this.serverConnectionService.EquipSkill(activePlayer.PlayerCommonData.PlayerClassTemplate.PlayerClass, this.cachedEquipSkillId, SlotId, new ReceivedResponse(this.EquippedResponseHandler));
                didEquipSkill = true;
            }
            return didEquipSkill;
        }

        public bool MeetsUsabilityRequirements()
        {
            // Reads EquippedSkill.PlayerClass, so the slot must hold a skill.
            return playerService.ActivePlayer.GetEquippedClass() == EquippedSkill.PlayerClass;
        }

        public void UnequipSkill()
        {
            if (EquippedSkill != null)
            {
                GamePlayer activePlayer = this.playerService.ActivePlayer;
                this.serverConnectionService.UnequipSkill(activePlayer.PlayerCommonData.PlayerClassTemplate.PlayerClass, EquippedSkill.Skill.SkillId, new ReceivedResponse(this.UnequippedResponseHandler));
            }
        }

        private bool canHandleDroppedSkill(Skill skill)
        {
            // Example: with skill 7 in the slot, dropping skill 7 returns false and dropping skill
            // 9 returns true.
            return EquippedSkill == null || !(skill.SkillId == EquippedSkill.Skill.SkillId);
        }

        private void EquippedResponseHandler(ResponseResult result)
        {
            if (result.Equals(ResponseResult.SUCCESS))
            { 
                if (this.cachedSwapEquipSlot == null)
                {
                    // For a plain equip, PlayerService builds the new EquippedSkill and this slot
                    // keeps the returned object.
                    EquippedSkill = playerService.EquipSkill(this.cachedEquipSkillId, SlotId);
                }
                else
                {
                    // The service is told about both slot ids, and then the two handlers exchange
                    // their EquippedSkill references so both mirror the swap.
                    playerService.SwapEquippedSkill(this.cachedEquipSkillId, this.cachedSwapEquipSlot.SlotId, this.SlotId);
                    EquippedSkill temp = EquippedSkill;
                    this.EquippedSkill = this.cachedSwapEquipSlot.EquippedSkill;
                    this.cachedSwapEquipSlot.EquippedSkill = temp;
                }
            }
            else
            {
                popupService.DisplayError(EQUIP_ERROR_TEXT_OPTION);
            }
            // Cleared on both success and failure, so the next response starts from a plain equip.
            this.cachedSwapEquipSlot = null;
        }

        private void UnequippedResponseHandler(ResponseResult result)
        {
            if (result.Equals(ResponseResult.SUCCESS))
            {
                // PlayerService is updated before the local reference is cleared, and only on
                // success. On failure the slot keeps its skill.
                playerService.UnequipSkill(SlotId);
                EquippedSkill = null;
            }
            else
            {
                popupService.DisplayError(UNEQUIP_ERROR_TEXT_OPTION);
            }
        }
        public string GetNameToDisplay()
        {
            // Assumes a skill is equipped; GetDescription and GetClass below do the same.
            return this.EquippedSkill.Skill.Name;
        }

        public string GetIconName()
        {
            return EquippedSkill == null ? null : EquippedSkill.Skill.TextureIconFileName;
        }

        public Texture2D GetIcon()
        {
            return this.SkillIcon;
        }

        public string GetDescription()
        {
            return this.EquippedSkill.Skill.Description;
        }

        public Player.PlayerClass GetClass()
        {
            return this.EquippedSkill.PlayerClass;
        }


        public int CheckOwnedClasses(IClassedItem a, IClassedItem b)
        {
            // A null b sorts after a. Otherwise, an owned class comes before an unowned one, and
            // ties are ordered by class value descending. Example: a is class 2 and b is class 5,
            // both owned, so the result is 5 - 2 = 3 and a sorts after b.
            if (b == null)
            {
                return -1;
            }

            bool aOwnedClassMatch = playerService.ActivePlayer.PlayerCommonData.OwnedClasses.Contains(a.GetClass());
            bool bOwnedClassMatch = playerService.ActivePlayer.PlayerCommonData.OwnedClasses.Contains(b.GetClass());

            if (aOwnedClassMatch && !bOwnedClassMatch)
            {
                return -1;
            }
            else if (bOwnedClassMatch && !aOwnedClassMatch)
            {
                return 1;
            }

            return (int)b.GetClass() - (int)a.GetClass();
        }

        /// <summary>
        /// A slot of the equipped class sorts before any slot of another class.
        /// </summary>
        public int CompareTo(IClassedItem other)
        {
            // Calls GetClass on this slot, so it must hold a skill. A null other counts as not
            // equipped and falls through to CheckOwnedClasses, which returns -1.
            var equippedClass = playerService.ActivePlayer.GetEquippedClass();
            bool thisEquipped = equippedClass == GetClass();
            bool otherEquipped = other != null && equippedClass == other.GetClass();
            if (thisEquipped && !otherEquipped)
            {
                return -1;
            }
            if (otherEquipped && !thisEquipped)
            {
                return 1;
            }

            return CheckOwnedClasses(this, other);
        }

    }

}
