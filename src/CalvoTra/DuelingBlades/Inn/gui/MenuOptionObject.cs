/*
 * Holds one menu entry's icons, header, filters and screen rectangle, and draws it as an
 * image-only Unity IMGUI button.
 */
using UnityEngine;
using System;

namespace CalvoTra.DuelingBlades.Inn.gui
{
    [Serializable]
    public class MenuOptionObject
    { 
        public MenuOption MenuOption;
        public Texture2D ViewHeaderImage;
        public string HeaderText;
        /// <summary>
        /// Packs the button rectangle as x, y, width, height.
        /// </summary>
        public Vector4 OptionInfo;
        public Texture2D HoverIcon;
        public Texture2D NormalIcon;
        public Texture2D SelectedIcon;

        public MenuOptionFilter[] FilterInfos;
        public MenuOptionFilter SelectedFilterInfo;

        public bool Enabled = true;

        public bool Draw( bool selected ) {
            GUIStyle buttonStyle = new GUIStyle() {
                normal =  { background = ( selected ? SelectedIcon : NormalIcon ) },
                hover = { background = ( selected ? SelectedIcon : HoverIcon ) }
            };

            // The button is drawn before Enabled is checked, so a disabled option still appears
            // but its clicks return false.
            return GUI.Button( new Rect( OptionInfo.x, OptionInfo.y, OptionInfo.z, OptionInfo.w ), string.Empty, buttonStyle ) && Enabled;
        }
    }
}
