/*
 * Small IMGUI helpers: five layer-number constants and a conversion from a packed Vector4 to a
 * Rect.
 */
using UnityEngine;

namespace CalvoTra.UnityCommons.Util
{
    public class GuiUtil
    {
        public static readonly int GUI_LAYER_1 = 1;
        public static readonly int GUI_LAYER_2 = 2;
        public static readonly int GUI_LAYER_3 = 3;
        public static readonly int GUI_LAYER_4 = 4;
        public static readonly int GUI_LAYER_5 = 5;

        /// <summary>
        /// Maps x and y to the rectangle's position and z and w to its width and height, so (10,
        /// 20, 100, 50) gives a 100 by 50 rect at (10, 20).
        /// </summary>
        public static Rect Vector4ToRect(Vector4 vector4) {
            return new Rect(vector4.x, vector4.y, vector4.z, vector4.w);
        }
    }
}
