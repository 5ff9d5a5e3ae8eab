/*
 * Draws one label in a tooltip whose 160 by 30 size is fixed when the base class is built.
 */
using UnityEngine;

namespace CalvoTra.DuelingBlades.GUIUtility.Tooltip.Renderer
{
    /// <summary>
    /// Draws the AP refill time from field 1 of a tooltip string made by CreateApInfoTooltip.
    /// </summary>
    public class ApInfoTooltipRenderer : TooltipRenderer
    {
        private static readonly float TOOLTIP_WIDTH = 160;
        private static readonly float TOOLTIP_HEIGHT = 30;

        private static readonly float TEXT_X_OFFSET = 5;
        private static readonly float TEXT_Y_OFFSET = 6;

        public ApInfoTooltipRenderer(GUISkin guiSkin) : base(guiSkin, TOOLTIP_WIDTH, TOOLTIP_HEIGHT)
        {
        }

        protected override void drawTooltip(float x, float y, string[] tooltipData)
        {
            // A string with fewer than two fields throws IndexOutOfRangeException here. The label
            // is 150 wide, so with the 5 offset it leaves 5 on each side of the 160-wide tooltip.
            GUI.Label(new Rect(x + TEXT_X_OFFSET, y + TEXT_Y_OFFSET, 150, 10), "Next AP in " + tooltipData[1], guiSkin.GetStyle("skill-description"));
        }
    }
}
