/*
 * Skill template holding identity, animation, timing, use condition, class, icon file name, shop
 * cost, level requirement, duration effects and movement flags, all set by the constructor.
 * GetEpCost derives an EP cost from the use condition, and CanBeUsed passes the usability check to
 * that condition.
 */
using System.Linq;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Skills.Effects.DurationEffects;
using CalvoTra.DuelingBlades.Skills.UseConditions;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Skills
{
    public class Skill
    {
        private const string DIM_ICON_POSTFIX = "_dim";
        private const string ICON_PREFIX_PATH = "Textures/SkillIcons/";

        public readonly int SkillId;
        public readonly string Name;
        public readonly string AnimationEventName;

        public readonly float SkillExecutionTime;

        public readonly SkillUseCondition UseCondition;

        public PlayerClass PlayerClass;

        private readonly Texture2D activeIcon;
        private readonly Texture2D inactiveIcon;
        public string TextureIconFileName;

        public int BuyCost;
        public int LevelRequirement;

        public readonly SkillDurationEffects DurationEffects;

        public bool BeforeMovement;
        public bool BlockMovement;

        public string Description;

        public Skill(int skillId, string name, string description, string animationEventName, float skillExecutionTime,
            SkillUseCondition useCondition, PlayerClass playerClass, string textureIconFileName, int buyCost, int levelRequirement,
            SkillDurationEffects durationEffects, bool beforeMovement, bool blockMovement)
        {
            this.SkillId = skillId;
            this.Name = name;
            this.SkillExecutionTime = skillExecutionTime;
			this.AnimationEventName = animationEventName;
            this.UseCondition = useCondition;
            this.PlayerClass = playerClass;
            this.TextureIconFileName = textureIconFileName;
            this.BuyCost = buyCost;
            this.LevelRequirement = levelRequirement;
            this.DurationEffects = durationEffects;
            this.BeforeMovement = beforeMovement;
            this.BlockMovement = blockMovement;
            this.Description = description;
        }

        /// <summary>
        /// Only an AndSkillUseCondtition is inspected, and only its direct MinEp children count.
        /// And{MinEp 10, MaxHp 50, MinEp 5} costs 15, while a lone MinEpSkillUseCondition or one
        /// nested in an inner And yields 0 from this method.
        /// </summary>
        public int GetEpCost()
        {
            int epCost = 0;

            AndSkillUseCondtition andSkillUseCondition = UseCondition as AndSkillUseCondtition;
            // A null Conditions list, as left by the parameterless AndSkillUseCondtition
            // constructor, also gives 0.
            if(andSkillUseCondition != null && andSkillUseCondition.Conditions != null)
            {
                foreach(MinEpSkillUseCondition minEpSkillUseCondition in 
                    andSkillUseCondition.Conditions.OfType<MinEpSkillUseCondition>())
                {
                    epCost += minEpSkillUseCondition.MinEp;
                }
            }

            return epCost;
        }

        public override string ToString()
        {
            return "[Skill name = " + Name + ", id = " + SkillId + "]";
        }

        /// <summary>
        /// The result depends entirely on the use condition. NoUseCondition, for example, makes
        /// this false for every player.
        /// </summary>
        internal bool CanBeUsed(GamePlayer gamePlayer)
        {
            return UseCondition.CanBeUsedBy(gamePlayer);
        }
    }
}
