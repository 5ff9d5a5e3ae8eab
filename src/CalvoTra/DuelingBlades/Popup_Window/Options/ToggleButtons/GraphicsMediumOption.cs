/*
 * Toggle option that runs the base toggle handling and then switches Unity's quality level to
 * Good; like the low option, it takes its default from the graphics settings holder given at
 * construction.
 */
namespace CalvoTra.DuelingBlades.Popup_Window.Options.ToggleButtons {
        
    public class GraphicsMediumOption : ToggleButtonOption {

        public GraphicsMediumOption (GraphicsPlayerPrefsOption graphicsPlayerPrefsOption) : base (ToggleButtonOptionType.GRAPHICS_MEDIUM, graphicsPlayerPrefsOption) {
            this.graphicsPlayerPrefsOption = graphicsPlayerPrefsOption;
        }

        public override void HandleEvent (int value) {
            base.HandleEvent (value);
            UnityEngine.QualitySettings.currentLevel = UnityEngine.QualityLevel.Good;
        }

        public override bool Has_DefaultValue_Int () {
            return graphicsPlayerPrefsOption.Has_PlayerPrefs_IntId ();
        }

        public override int Get_DefaultValue_Int () {
            // Returns the holder's in-memory id rather than a fresh PlayerPrefs read.
            return graphicsPlayerPrefsOption.Get_PlayerPrefs_IntId ();
        }
    }

}
