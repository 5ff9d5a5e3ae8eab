/*
 * Wraps one owned Skill for the player so a slider can show its name, icon and description, report
 * whether the player's class and level allow it, and sort it. Class checks read the equipped class
 * from PlayerCommonData.PlayerClassTemplate. Ordering puts skills of the equipped class first,
 * then skills of owned classes.
 */
using CalvoTra.DuelingBlades.Player;
using System;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.UnityCommons.Util;

namespace CalvoTra.DuelingBlades.Inn.SliderItems
{
    public class InventorySkillSliderItem : IClassedItem, IItemSlider
    {
        private Skill skill;
        private GamePlayer player;

        public InventorySkillSliderItem(Skill skill, GamePlayer player)
        {
            this.skill = skill;
            this.player = player;
        }

        public Skill Skill
        {
            get { return skill; }
        }

        /// <summary>
        /// True when the skill's class passes PlayerClassUtil.IsClassInTree against the equipped
        /// class, a tree test rather than an exact match.
        /// </summary>
        public bool BelongsToEquippedPlayerClass()
        {
            PlayerClass equippedPlayerClass = player.PlayerCommonData.PlayerClassTemplate.PlayerClass;
            return PlayerClassUtil.IsClassInTree(skill.PlayerClass, equippedPlayerClass);
        }

        public bool MeetsLevelRequirement()
        {
            return player.PlayerCommonData.Level >= skill.LevelRequirement;
        }

        /// <summary>
        /// Checks the equipped slots of the currently equipped class only.
        /// </summary>
        public bool AlreadyEquipped()
        {
            PlayerClass playerClass = player.PlayerCommonData.PlayerClassTemplate.PlayerClass;
            return player.PlayerSkills.HasSkillEquipped(playerClass, skill.SkillId);
        }

        /// <summary>
        /// When both checks fail, the class name overwrites the level text, so only the class is
        /// shown. The result is empty when both checks pass.
        /// </summary>
        public string GetRequirementMessage()
        {
            string message = string.Empty;
            if (!MeetsLevelRequirement())
            {
                message = "Level " + skill.LevelRequirement;
            }

            if (!BelongsToEquippedPlayerClass())
            {
                message = StringUtil.FormatFirstUpperCaseOnly(skill.PlayerClass.ToString());
            }

            return message;
        }

        public string GetNameToDisplay()
        {
            return skill.Name;
        }

        public string GetIconName()
        {
            return skill.TextureIconFileName;
        }

        public string GetDescription()
        {
            return skill.Description;
        }

        public PlayerClass GetClass()
        {
            return skill.PlayerClass;
        }

        public bool MeetsUsabilityRequirements()
        {
            return BelongsToEquippedPlayerClass() && MeetsLevelRequirement();
        }

        /// <summary>
        /// Orders a before b when only a's class is owned and after b when only b's is. Otherwise
        /// it returns b's enum value minus a's. There is no null check on b here.
        /// </summary>
        public int CheckOwnedClasses(IClassedItem a, IClassedItem b)
        {
            bool aInClasses = player.PlayerCommonData.OwnedClasses.Contains(a.GetClass());
            bool bInClasses = player.PlayerCommonData.OwnedClasses.Contains(b.GetClass());

            if (aInClasses && !bInClasses)
            {
                return -1;
            }

            if (bInClasses && !aInClasses)
            {
                return 1;
            }

            return b.GetClass() - a.GetClass();
        }

        /// <summary>
        /// A skill of the equipped class comes first; skills within the same group fall back to the
        /// owned-class ordering.
        /// </summary>
        public int CompareTo(IClassedItem other)
        {
            // GetEquippedClass is compared by exact equality here, unlike the tree test in
            // BelongsToEquippedPlayerClass.
            bool thisEquipped = player.GetEquippedClass() == GetClass();
            bool otherEquipped = player.GetEquippedClass() == other.GetClass();
            if (thisEquipped && !otherEquipped)
            {
                return -1;
            }

            if (otherEquipped && !thisEquipped)
            {
                return 1;
            }

            // When both or neither are equipped, this falls back to owned-class ordering with this
            // passed as a.
            return CheckOwnedClasses(this, other);
        }
    }
}
