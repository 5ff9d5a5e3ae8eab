/*
 * Keeps the chosen graphics quality id in memory and writes every change through to PlayerPrefs
 * under one key; the low and medium toggle options query it for their default.
 */
using UnityEngine;

namespace CalvoTra.DuelingBlades.Popup_Window.Options.ToggleButtons {
        
    public class GraphicsPlayerPrefsOption {
        public const string GRAPHICS_QUALITY_INT_ID_PLAYER_PREFS_KEY = "Graphics Quality Int Id";

        private int currentGraphicsSetting;

        public GraphicsPlayerPrefsOption (int currentGraphicsSetting) {
            this.currentGraphicsSetting = currentGraphicsSetting;
        }
        
        public bool Has_PlayerPrefs_IntId () {
            return PlayerPrefs.HasKey (GRAPHICS_QUALITY_INT_ID_PLAYER_PREFS_KEY);
        }

        public int Get_PlayerPrefs_IntId () {
            // Gives the constructor value until Set is called; it never reads PlayerPrefs.
            return this.currentGraphicsSetting;
        }

        public void Set_PlayerPrefs_IntId (int id) {
            this.currentGraphicsSetting = id;
            PlayerPrefs.SetInt (GRAPHICS_QUALITY_INT_ID_PLAYER_PREFS_KEY, id);
            // Save writes the changed prefs to disk now.
            PlayerPrefs.Save ();
        }


    }
}
