/*
 * Wraps one skill and the viewing player so the shop list can ask about requirements, display
 * text, prices and ordering. Requirement checks read the player's level, owned classes and gold on
 * each call, so they track changes without rebuilding the item. Buying is passed on to the buy
 * handler. Class ordering puts the player's equipped class first, then owned classes, then higher
 * class numbers. Price ordering compares gold when both prices are positive and credits otherwise.
 */
using CalvoTra.DuelingBlades.Player;
using System;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.DuelingBlades.Inn.gui.Buttons;

namespace CalvoTra.DuelingBlades.Inn.SliderItems
{
    /// <summary>
    /// Shop entry for a skill; skills are priced in gold only and never in diamonds.
    /// </summary>
    public class BuySkillSliderItem : IComparable<IClassedItem>, IComparable<IPricedItem>, IClassedItem, IItemSlider, IPricedItem
    {
        private BuySkillHandler buySkillHandler;
        private Skill skill;
        private GamePlayer player;

        public BuySkillSliderItem(BuySkillHandler buySkillHandler, Skill skill, GamePlayer player)
        {
            this.buySkillHandler = buySkillHandler;
            this.skill = skill;
            this.player = player;
        }

        public Skill GetSkill()
        {
            return skill;
        }

        public string GetSkillName()
        {
            return skill.Name;
        }

        /// <summary>
        /// Usability ignores gold so unaffordable skills still show as usable.
        /// </summary>
        public bool MeetsLevelRequirement()
        {
            return player.PlayerCommonData.Level >= skill.LevelRequirement;
        }

        public bool MeetsClassRequirement()
        {
            // Owning the class is enough; it does not need to be the equipped class.
            return player.PlayerCommonData.OwnedClasses.Contains(skill.PlayerClass);
        }

        public bool MeetsCostRequirement()
        {
            return player.PlayerCommonData.Gold >= skill.BuyCost;
        }

        public bool MeetsAllRequirements()
        {
            return MeetsLevelRequirement() && MeetsClassRequirement() && MeetsCostRequirement();
        }

        public bool MeetsUsabilityRequirements()
        {
            return MeetsLevelRequirement() && MeetsClassRequirement();
        }

        /// <summary>
        /// Class is reported before level; an empty string means both are met.
        /// </summary>
        public string GetRequirementMessage()
        {
            String message = string.Empty;
            if (!MeetsClassRequirement())
            {
                // Class wins even when the level is also unmet: an unowned class with a level 5
                // requirement and a level 3 player yields only the class display name.
                message = PlayerClassUtil.GetDisplayedName(skill.PlayerClass);
            }
            else if (!MeetsLevelRequirement())
            {
                // For example, a LevelRequirement of 12 yields "Level 12".
                message = "Level " + skill.LevelRequirement;
            }
            return message;
        }

        public void ConfirmBuySkill(Network.ResponseService.ReceivedResponse receivedResponse = null)
        {
            // The optional callback goes to the handler unchanged and defaults to null.
            buySkillHandler.ConfirmBuySkill(receivedResponse);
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

        public int GetGoldPrice()
        {
            return skill.BuyCost;
        }

        /// <summary>
        /// Credits price mirrors the gold price, so credit comparisons reduce to gold comparisons.
        /// </summary>
        [System.Obsolete("WARNING: Credit price is not fully setup for skills.")]
        public int GetCreditsPrice()
        {
            return GetGoldPrice();
        }

        public int GetDiamondsPrice()
        {
            // Fixed at zero, so diamond-based comparisons treat every skill as free.
            return 0;
        }

        //IPricedItem.CompareTo()
        public int CompareTo(IPricedItem other)
        {
            if (other == null)
            {
                // A null item sorts after this one.
                return -1;
            }

            // With prices 100 and 250 the result is -150. If either price is zero, credits decide;
            // another BuySkillSliderItem reports credits equal to gold, so 0 against 250 gives
            // -250 and the free skill comes first.
            if (GetGoldPrice() > 0 && other.GetGoldPrice() > 0)
            {
                return GetGoldPrice() - other.GetGoldPrice();
            }
            else
            {
                return GetCreditsPrice() - other.GetCreditsPrice();
            }
        }
        public PlayerClass GetClass()
        {
            return skill.PlayerClass;
        }

        //IClassedItem.CompareTo()
        public int CompareTo(IClassedItem other)
        {
            if (other == null)
            {
                return -1;
            }
            else if (player.GetEquippedClass() == GetClass())
            {
                if (player.GetEquippedClass() == other.GetClass())
                {
                    // Two items of the equipped class tie here; ownership and class number are not
                    // used to break the tie.
                    return 0;
                }
                return -1;
            }
            else if (player.GetEquippedClass() == other.GetClass())
            {
                // Only the other item has the equipped class, so it sorts first.
                return 1;
            }

            return CheckOwnedClasses(this, other);
        }

        /// <summary>
        /// Owned classes first, then higher class number first; a null second item sorts after.
        /// </summary>
        public int CheckOwnedClasses(IClassedItem a, IClassedItem b)
        {
            if (b == null)
            {
                return -1;
            }

            //see if this is an owned class...
            bool aOwnedClassMatch = player.PlayerCommonData.OwnedClasses.Contains(a.GetClass());
            bool bOwnedClassMatch = player.PlayerCommonData.OwnedClasses.Contains(b.GetClass());

            if (aOwnedClassMatch && !bOwnedClassMatch)
            {
                return -1;
            }
            else if (bOwnedClassMatch && !aOwnedClassMatch)
            {
                return 1;
            }

            // When ownership matches, a higher class number sorts first: owned classes 3 and 1
            // give 1 - 3 = -2, so class 3 comes before class 1.
            return (int)b.GetClass() - (int)a.GetClass();
        }
    }
}
