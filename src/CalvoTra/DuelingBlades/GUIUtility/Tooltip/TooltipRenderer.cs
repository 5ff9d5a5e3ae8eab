/*
 * Base class for the tooltip renderers. Draw moves the box 12 units right of and below the given
 * point, pulls it back inside the screen, and draws the background at the subclass's size. It then
 * calls drawTooltip with the same corner, so subclasses place their labels relative to it.
 */
using UnityEngine;

namespace CalvoTra.DuelingBlades.GUIUtility.Tooltip
{
    public abstract class TooltipRenderer
    {
        private static readonly int BOX_OFFSET_X = 12;
        private static readonly int BOX_OFFSET_Y = 12;

        private readonly float width;
        private readonly float height;

        protected GUISkin guiSkin;

        protected TooltipRenderer(GUISkin guiSkin, float width, float height)
        {
            this.width = width;
            this.height = height;
            this.guiSkin = guiSkin;
        }

        protected abstract void drawTooltip(float x, float y, string[] tooltipData);

        protected virtual float getHeight(string[] tooltipData)
        {
            return height;            
        }

        protected virtual float getWidth(string[] tooltipData)
        {
            return width;            
        }

        public void Draw(float x, float y, string[] tooltipData)
        {
            float renderX = x + BOX_OFFSET_X;
            float renderY = y + BOX_OFFSET_Y;

            constrainCoords(ref renderX, ref renderY);
            GUI.Box(new Rect(renderX, renderY, getWidth(tooltipData), getHeight(tooltipData)), string.Empty, guiSkin.GetStyle("tooltip-background"));
            drawTooltip(renderX, renderY, tooltipData);
        }

        /// <summary>
        /// Shifts the box left or up by however much it overflows the right or bottom screen edge,
        /// using the constructor's width and height; for example, x = 900 with width 160 on a
        /// 1024-wide screen becomes 864.
        /// </summary>
        private void constrainCoords(ref float x, ref float y)
        {
            float edgeX = x + width;
            float edgeY = y + height;
            
            if (edgeX > Screen.width)
            {
                x -= (edgeX - Screen.width);
            }
            if (edgeY > Screen.height)
            {
                y -= (edgeY - Screen.height);

            }
        }
    }
}
