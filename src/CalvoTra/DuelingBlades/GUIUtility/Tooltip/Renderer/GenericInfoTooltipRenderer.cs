/*
 * Draws a one-line text tooltip. The base renderer places the fixed 160 by 60 background box, and
 * this class adds only the description label, inset slightly from the box's top-left corner.
 */
using UnityEngine;

namespace CalvoTra.DuelingBlades.GUIUtility.Tooltip.Renderer
{
    public class GenericInfoTooltipRenderer : TooltipRenderer
    {
        private static readonly float TOOLTIP_WIDTH = 160;
        private static readonly float TOOLTIP_HEIGHT = 60;

        private static readonly float TEXT_X_OFFSET = 5;
        private static readonly float TEXT_Y_OFFSET = 6;
        private static readonly float EXP_PROGRESSION_OFFSET = 55;

        private static readonly float EP_X_OFFSET = 14;

        private float currentTooltipHeight = TOOLTIP_HEIGHT;

        public GenericInfoTooltipRenderer(GUISkin guiSkin) : base(guiSkin, TOOLTIP_WIDTH, TOOLTIP_HEIGHT)
        {
        }

        protected override void drawTooltip(float x, float y, string[] tooltipData)
        {
            // The split string from TooltipFactory.CreateGenericTooltip has the type name at index
            // 0 and the text at index 1.
            string description = tooltipData[1];

            GUI.Label(new Rect(x + TEXT_X_OFFSET, y + TEXT_Y_OFFSET, 150, 10), description, guiSkin.GetStyle("skill-description"));

        }
    }
}
