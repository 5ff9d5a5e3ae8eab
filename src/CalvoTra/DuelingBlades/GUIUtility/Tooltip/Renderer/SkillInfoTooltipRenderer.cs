/*
 * Draws a fixed-size skill tooltip from the string TooltipFactory.CreateSkillTooltip builds, split
 * on '|': index 1 is the name, 2 the description, 3 the EP cost and 4 the class name.
 */
using UnityEngine;

namespace CalvoTra.DuelingBlades.GUIUtility.Tooltip.Renderer
{
    public class SkillInfoTooltipRenderer : TooltipRenderer
    {
        private static readonly float WIDTH = 160;
        private static readonly float HEIGHT = 64;

        private static readonly float NAME_Y_OFFSET = 5;
        private static readonly float DESCRIPTION_Y_OFFSET = 28;
        private static readonly float CLASS_Y_OFFSET = 17;
        private static readonly float TEXT_X_OFFSET = 4;

        private static readonly float EP_X_OFFSET = 14;

        public SkillInfoTooltipRenderer(GUISkin guiSkin) : base(guiSkin, WIDTH, HEIGHT)
        {

        }

        protected override void drawTooltip(float x, float y, string[] tooltipData)
        {
            GUI.Label(new Rect(x + TEXT_X_OFFSET, y + NAME_Y_OFFSET, 150, 10), tooltipData[1], guiSkin.GetStyle("skill-name"));
            GUI.Label(new Rect(x + TEXT_X_OFFSET, y + DESCRIPTION_Y_OFFSET, 150, 10), tooltipData[2], guiSkin.GetStyle("skill-description"));
            // The EP cost shares the name's row at y + 5 but starts 10 units further right than
            // the name.
            GUI.Label(new Rect(x + EP_X_OFFSET, y + NAME_Y_OFFSET, 140, 10), "EP " + tooltipData[3], guiSkin.GetStyle("skill-ep"));
            // The class name sits between the name (y + 5) and the description (y + 28), at y +
            // 17.
            GUI.Label(new Rect(x + TEXT_X_OFFSET, y + CLASS_Y_OFFSET, 140, 10), tooltipData[4], guiSkin.GetStyle("skill-class"));
        }
    }
}
