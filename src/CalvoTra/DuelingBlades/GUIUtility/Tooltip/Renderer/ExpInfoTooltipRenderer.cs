using UnityEngine;

namespace CalvoTra.DuelingBlades.GUIUtility.Tooltip.Renderer
{
    /// <summary>
    /// Draws the exp progress from a tooltip string made by CreateExpInfoTooltip: fields 1 and 2
    /// are the exp gained on this level and the exp needed for the next; an active XP bonus adds
    /// its name, multiplier and time left as fields 3 to 5 and one more row.
    /// </summary>
    public class ExpInfoTooltipRenderer : TooltipRenderer
    {
        private static readonly float TOOLTIP_WIDTH = 160;
        private static readonly float TOOLTIP_HEIGHT = 30;
        private static readonly float TOOLTIP_HEIGHT_INCREMENT = 12;

        private static readonly float TEXT_X_OFFSET = 5;
        private static readonly float TEXT_Y_OFFSET = 6;

        private static readonly int BONUS_FIELD_COUNT = 6;

        public ExpInfoTooltipRenderer(GUISkin guiSkin) : base(guiSkin, TOOLTIP_WIDTH, TOOLTIP_HEIGHT)
        {
        }

        protected override float getHeight(string[] tooltipData)
        {
            return hasBonus(tooltipData) ? TOOLTIP_HEIGHT + TOOLTIP_HEIGHT_INCREMENT : TOOLTIP_HEIGHT;
        }

        protected override void drawTooltip(float x, float y, string[] tooltipData)
        {
            GUI.Label(new Rect(x + TEXT_X_OFFSET, y + TEXT_Y_OFFSET, 150, 10), "Exp " + tooltipData[1] + " / " + tooltipData[2], guiSkin.GetStyle("skill-description"));

            if (hasBonus(tooltipData))
            {
                GUI.Label(new Rect(x + TEXT_X_OFFSET, y + TEXT_Y_OFFSET + TOOLTIP_HEIGHT_INCREMENT, 150, 10),
                    tooltipData[3] + " x" + tooltipData[4] + " (" + tooltipData[5] + ")", guiSkin.GetStyle("skill-description"));
            }
        }

        private static bool hasBonus(string[] tooltipData)
        {
            return tooltipData.Length >= BONUS_FIELD_COUNT;
        }
    }
}
