/*
 * Builds the tooltip strings that TooltipHandler later splits on '|' and dispatches to a renderer.
 * Each string starts with a TooltipType name, which the handler parses back with Enum.Parse,
 * followed by fields that each begin with '|'. The field order of each method is the index layout
 * its renderer reads. Values become text through string concatenation, so numbers appear in their
 * default ToString form.
 */
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Skills;

namespace CalvoTra.DuelingBlades.GUIUtility.Tooltip
{
    public class TooltipFactory
    {
        public TooltipFactory() { }

        private static string SerializeData(object obj)
        {
            // Concatenation calls ToString on the value, and a null value becomes an empty field;
            // for example, 12 gives "|12".
            return "|" + obj;
        }

        public static string CreateSkillTooltip(Skill skill)
        {
            string tooltip = TooltipType.SKILL_INFO.ToString();

            tooltip += SerializeData(skill.Name);
            tooltip += SerializeData(skill.Description);
            tooltip += SerializeData(skill.GetEpCost());
            tooltip += SerializeData(PlayerClassUtil.GetDisplayedName(skill.PlayerClass));
            return tooltip;
        }

        public static string CreateApInfoTooltip(string secondsUntilNextReplenish)
        {
            string tooltip = TooltipType.AP_INFO.ToString();

            tooltip += SerializeData(secondsUntilNextReplenish);
            return tooltip;
        }

        public static string CreateGenericTooltip(string genericInfo)
        {
            string tooltip = TooltipType.GENERIC_INFO.ToString();

            tooltip += SerializeData(genericInfo);
            return tooltip;
        }

        public static string CreateItemTooltip(ItemTemplate item)
        {
            string tooltip = TooltipType.ITEM_INFO.ToString();

            tooltip += SerializeData(item.Name);
            tooltip += SerializeData(item.Description);


            // Items that are not EquipableItemTemplate still emit all four fields, as an empty
            // class name and three "0" stats, so the item renderer always finds indexes 3 to 6 and
            // hides the zero stats.
            string playerClassName = string.Empty;
            int defense = 0, strength = 0, agility = 0;

            if (item is EquipableItemTemplate)
            {
                var equipableItem = (EquipableItemTemplate) item;
                playerClassName = PlayerClassUtil.GetDisplayedName(equipableItem.PlayerClass);
                defense = equipableItem.Defense;
                strength = equipableItem.Strength;
                agility = equipableItem.Agility;
            }

            tooltip += SerializeData(playerClassName);
            tooltip += SerializeData(defense);
            tooltip += SerializeData(strength);
            tooltip += SerializeData(agility);

            return tooltip;
        }

        public static string CreateExpInfoTooltip(PlayerExp playerExp)
        {
            string tooltip = TooltipType.EXP_INFO.ToString();
            tooltip += SerializeData(playerExp.ExpGainedOnThisLevel);
            tooltip += SerializeData(playerExp.ExpForNextLevel);
            return tooltip;
        }

        /// <summary>
        /// Appends three fields after the two written by the single-argument overload, so the bonus
        /// name, multiplier and time left land at indexes 3 to 5.
        /// </summary>
        public static string CreateExpInfoTooltip(PlayerExp playerExp, XpBonusItemTemplate xpBonusItemTemplate, string timeLeft)
        {
            string tooltip = CreateExpInfoTooltip(playerExp);
            tooltip += SerializeData(xpBonusItemTemplate.Name);
            tooltip += SerializeData(xpBonusItemTemplate.Multiplier);
            tooltip += SerializeData(timeLeft);
            return tooltip;
        }
    }
}
