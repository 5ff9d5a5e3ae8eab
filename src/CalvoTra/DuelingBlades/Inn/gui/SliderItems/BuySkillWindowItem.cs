/*
 * Draws one card in a skill shop list, with the skill's name, an icon area carrying a tooltip and
 * requirement text, and a coin-priced buy button. Each Draw call asks the wrapped
 * BuySkillSliderItem for its requirement state, its message and its skill, so the card follows the
 * current state without being rebuilt. A purchase is handed to ConfirmBuySkill on that item when
 * the enabled button is clicked.
 */
using CalvoTra.DuelingBlades.Inn.gui;
using CalvoTra.DuelingBlades.Inn.SliderItems;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.UnityCommons.Util.ClickHandler;
using CalvoTra.UnityCommons.Util.Window;
using CalvoTra.DuelingBlades.GUIUtility.Tooltip;
using CalvoTra.DuelingBlades.Player;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace CalvoTra.DuelingBlades.Inn.gui.SliderItems
{
    public class BuySkillWindowItem : WindowItem
    {
        public float Width
        {
            get
            {
                return BACKGROUND_WIDTH;
            }
        }
        public float Height
        {
            get
            {
                return BACKGROUND_HEIGHT;
            }
        }

        private readonly BuySkillSliderItem buySkillSliderItem;
        private readonly Texture2D menuCoins;

        public BuySkillWindowItem(BuySkillSliderItem buySkillSliderItem, Texture2D menuCoins)
        {
            this.buySkillSliderItem = buySkillSliderItem;
            this.menuCoins = menuCoins;
        }

        public bool Draw(float x, float y)
        {
            bool meetsRequirements = buySkillSliderItem.MeetsAllRequirements();
            string requirementMessage = buySkillSliderItem.GetRequirementMessage();
            Skill skill = buySkillSliderItem.GetSkill();
            GUI.Label(new Rect(x, y, BACKGROUND_WIDTH, BACKGROUND_HEIGHT), buySkillSliderItem.GetSkillName(), GUI.skin.customStyles[6]);

            GUIStyle tooltipStyle = GUI.skin.customStyles[9];

            // The requirement message is the icon's text and the tooltip comes from the skill, so
            // the icon area shows why the skill cannot be bought yet.
            GUI.Label(new Rect(x + 12, y + 10, SKILL_SQUARE_DIMENSION, SKILL_SQUARE_DIMENSION),
                new GUIContent
                (requirementMessage,
                 TooltipFactory.CreateSkillTooltip(skill)), tooltipStyle);
                // The "Requires" badge depends on the message being non-empty, not on
                // MeetsAllRequirements.
                if (!string.IsNullOrEmpty(requirementMessage))
            {
                GUI.Label(new Rect(x + 12, y + 10, 10, 10), "Requires", GUI.skin.customStyles[11]);
            }
            
            // Cost is checked first, so a zero-cost skill gets the "-----" placeholder in the
            // disabled style even when its requirements are met.
            if (skill.BuyCost == 0)
            {
                GUI.Button(new Rect(x + 7f, y + 85f, 72.65f, 23f),
                   new GUIContent("-----", menuCoins), GUI.skin.customStyles[10]);
            }
            else if (!meetsRequirements)
            {
                drawDisabledBuyButton(x, y, skill);
            }
            else if (GUI.Button(new Rect(x + 7f, y + 85f, 72.65f, 23f),
                    new GUIContent(skill.BuyCost.ToString(), menuCoins), GUI.skin.customStyles[3]))
            {
                buySkillSliderItem.ConfirmBuySkill(null);
            }
            // Always false, because a click is handled here through ConfirmBuySkill and is not
            // reported to the caller.
            return false;
        }


        /// <summary>
        /// Shows the cost in the disabled style and discards the button's click result, so pressing
        /// it does nothing.
        /// </summary>
        private void drawDisabledBuyButton(float x, float y, Skill skill)
        {
            GUI.Button(new Rect(x + 7f, y + 85f, 72.65f, 23f),
                       new GUIContent(skill.BuyCost.ToString(), menuCoins), GUI.skin.customStyles[10]);
        }

        private static readonly int BACKGROUND_WIDTH = 88;
        private static readonly int BACKGROUND_HEIGHT = 114;
        private static readonly int SKILL_SQUARE_DIMENSION = 64; 
    }
}
