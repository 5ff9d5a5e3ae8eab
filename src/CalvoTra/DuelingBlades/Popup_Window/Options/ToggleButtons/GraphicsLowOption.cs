/*
 * Toggle option that runs the base toggle handling and then switches Unity's quality level to
 * Fastest, taking its default from the shared graphics settings holder passed to the constructor.
 */
namespace CalvoTra.DuelingBlades.Popup_Window.Options.ToggleButtons {
        
    public class GraphicsLowOption : ToggleButtonOption {

        public GraphicsLowOption (GraphicsPlayerPrefsOption graphicsPlayerPrefsOption) : base (ToggleButtonOptionType.GRAPHICS_LOW, graphicsPlayerPrefsOption) {

        }

        public override void HandleEvent (int value) {
            base.HandleEvent (value);
            UnityEngine.QualitySettings.currentLevel = UnityEngine.QualityLevel.Fastest;
        }

        public override bool Has_DefaultValue_Int () {
            // A default exists only once the quality key has been stored in PlayerPrefs.
            return graphicsPlayerPrefsOption.Has_PlayerPrefs_IntId ();
        }

        public override int Get_DefaultValue_Int () {
            return graphicsPlayerPrefsOption.Get_PlayerPrefs_IntId ();
        }

    }

}
