/*
 * Scrolls the grid renderer with a horizontal slider that sets the first visible column. The first
 * three constructors chain to the last one, passing an empty item list and null styles where
 * omitted. Null styles select Unity's default slider look.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CalvoTra.UnityCommons.Util.Window
{
    public class SlideWindow : WindowGridRenderer
    {
        private readonly int maxViewableObjects;
        private readonly Rect slider;
        private readonly GUIStyle sliderStyle, thumbStyle;

        private static readonly float ZERO_PERCENT = 0f;
        private static readonly float HUNDRED_PERCENT = 1f;

        public SlideWindow(Rect window, Rect slider, float padding, Vector2 columnRowInfo)
            : this(window, slider, new List<WindowItem>(), padding, columnRowInfo, null, null) {}

        public SlideWindow(Rect window, Rect slider, float padding, Vector2 columnRowInfo, GUIStyle sliderStyle, GUIStyle thumbStyle)
            : this(window, slider, new List<WindowItem>(), padding, columnRowInfo, sliderStyle, thumbStyle) {}

        public SlideWindow(Rect window, Rect slider, List<WindowItem> items, float padding, Vector2 columnRowInfo)
            : this(window, slider, items, padding, columnRowInfo, null, null) {}

        public SlideWindow(Rect window, Rect slider, List<WindowItem> items, float padding, Vector2 columnRowInfo, GUIStyle sliderStyle, GUIStyle thumbStyle):
            base(items, columnRowInfo, window, padding) {
            this.slider = slider;
            this.sliderStyle = sliderStyle;
            this.thumbStyle = thumbStyle;

            // Number of items visible at once, columns × rows.
            maxViewableObjects = (int) (columnRowInfo.x * columnRowInfo.y);
        }

        public override WindowItem Draw() {
            // Counts the columns left over beyond the visible area. The division is by a float, so
            // Ceil rounds up. For example, 3 columns by 2 rows show 6 items; 11 items give ceil(5
            // / 2) = 3, so the slider runs from 0 to 3. Fewer items than fit give a negative
            // value, which the next line clamps to 0.
            int maxColumns = (int)Mathf.Ceil((Items.Count - maxViewableObjects) / columnRowInfo.y);
            int offsetColumns = Mathf.Max(0, maxColumns);

            // The float slider value is truncated to an int column index.
            CurrentPosition = (int)((sliderStyle != null)
                                ? GUI.HorizontalSlider(slider, CurrentPosition, ZERO_PERCENT, offsetColumns, sliderStyle, thumbStyle)
                                : GUI.HorizontalSlider(slider, CurrentPosition, ZERO_PERCENT, offsetColumns));

            return base.Draw();
        }
    }
}
