/*
 * Pairs a screen rectangle with the name of a GUI skin style; PageWindow uses one for each button
 * and for its page label.
 */
using UnityEngine;

namespace CalvoTra.UnityCommons.Util
{
    [System.Serializable]
    public class GuiInfo
    {
        public Rect Rect;
        public string StyleName;
    }
}
