using UnityEngine;

namespace CalvoTra.UnityCommons.Util.Window
{
    public class WindowItem
    {
        public readonly float Height;
        public readonly float Width;

        public WindowItem(float width, float height) {
            Height = height;
            Width = width;
        }

        /// <summary>
        /// Opens and closes a GUI group sized to the item and returns true, which the grid treats
        /// as the item it returns.
        /// </summary>
        public virtual bool Draw(float x, float y) {
            GUI.BeginGroup(new Rect(x, y, Width, Height));
            GUI.EndGroup();
            return true;
        }
    }
}
