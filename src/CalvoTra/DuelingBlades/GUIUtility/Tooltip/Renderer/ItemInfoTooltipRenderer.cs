/*
 * Draws an item tooltip whose height grows with the number of nonzero stat bonuses. The handler
 * passes the '|'-split string from TooltipFactory.CreateItemTooltip: index 1 is the name, 2 the
 * description, 3 the class name, and 4 to 6 defense, strength and agility. getHeight and
 * drawTooltip count the same stats, so the description label stays inside the box.
 */
using UnityEngine;

namespace CalvoTra.DuelingBlades.GUIUtility.Tooltip.Renderer
{
    public class ItemInfoTooltipRenderer : TooltipRenderer
    {
        private static readonly float TOOLTIP_WIDTH = 160;
        /// <summary>
        /// Stats are compared as text; TooltipFactory writes an integer zero as "0", which marks a
        /// stat to hide.
        /// </summary>
        private static readonly string ZERO_STR = "0";
        private static readonly float TOOLTIP_HEIGHT = 64;
        private static readonly float TOOLTIP_HEIGHT_INCREMENT = 10;

        private static readonly float NAME_Y_OFFSET = 5;
        private static readonly float DESCRIPTION_Y_OFFSET = 28;
        private static readonly float CLASS_Y_OFFSET = 17;
        private static readonly float TEXT_X_OFFSET = 4;

        private static readonly float EP_X_OFFSET = 14;

        private float currentTooltipHeight = TOOLTIP_HEIGHT;

        public ItemInfoTooltipRenderer(GUISkin guiSkin) : base(guiSkin, TOOLTIP_WIDTH, TOOLTIP_HEIGHT) {  }

        /// <summary>
        /// Counts the nonzero stats at indexes 4 to 6 and adds 10 per stat beyond the first: none
        /// gives 64 - 10 = 54, one gives 64, and all three give 84.
        /// </summary>
        protected override float getHeight(string[] tooltipData)
        {
            int increments = 0;

            for (int i = 4; i <= 6; i++)
            {
                if (tooltipData[i] != ZERO_STR)
                {
                    increments++;
                }
            }

            return TOOLTIP_HEIGHT + TOOLTIP_HEIGHT_INCREMENT * (increments - 1);
        }

        protected override void drawTooltip(float x, float y, string[] tooltipData)
        {
            GUI.Label(new Rect(x + TEXT_X_OFFSET, y + NAME_Y_OFFSET, 150, 10), tooltipData[1], guiSkin.GetStyle("skill-name"));
            GUI.Label(new Rect(x + TEXT_X_OFFSET, y + CLASS_Y_OFFSET, 140, 10), tooltipData[3], guiSkin.GetStyle("skill-class"));

            string defense = tooltipData[4];
            string strength = tooltipData[5];
            string agility = tooltipData[6];

            // Number of stat lines drawn so far; each following label and the description sit 10
            // units lower per line.
            int statInfoIncrement = 0;

            if (defense != ZERO_STR)
            {
                statInfoIncrement++;
                GUI.Label(new Rect(x + TEXT_X_OFFSET, y + DESCRIPTION_Y_OFFSET, 140, 10), "+" + defense + " Defense", guiSkin.GetStyle("defense-info"));
            }
            if (strength != ZERO_STR)
            {
                GUI.Label(new Rect(x + TEXT_X_OFFSET, y + DESCRIPTION_Y_OFFSET + TOOLTIP_HEIGHT_INCREMENT * statInfoIncrement, 140, 10), "+" + strength + " Strength", guiSkin.GetStyle("strength-info"));
                statInfoIncrement++;
            }
            if (agility != ZERO_STR)
            {
                GUI.Label(new Rect(x + TEXT_X_OFFSET, y + DESCRIPTION_Y_OFFSET + TOOLTIP_HEIGHT_INCREMENT * statInfoIncrement, 140, 10), "+" + agility + " Agility", guiSkin.GetStyle("agility-info"));
                statInfoIncrement++;
            }

            // The description follows the stat lines: with only defense and agility set, it is
            // drawn at y + 28 + 20.
            GUI.Label(new Rect(x + TEXT_X_OFFSET, y + DESCRIPTION_Y_OFFSET + TOOLTIP_HEIGHT_INCREMENT * statInfoIncrement, 150, 10), tooltipData[2], guiSkin.GetStyle("skill-description"));

        }
    }
}
