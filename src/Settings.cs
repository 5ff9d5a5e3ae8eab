/*
 * Picks the starting graphics quality from a saved preference, or from graphics memory and shader
 * level, and applies it to Unity's quality settings. It also builds the three shared graphics
 * options that the options popup lists. Start does this setup once and then disables the
 * component. Because of that, FixedUpdate, which switches main-menu bloom when the quality level
 * changes, runs only if something enables the component again.
 */
using CalvoTra.DuelingBlades.LoadLevelUtility;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Popup_Window.Options;
using CalvoTra.DuelingBlades.Popup_Window.Options.Sliders;
using CalvoTra.DuelingBlades.Popup_Window.Options.ToggleButtons;
using UnityEngine;

/*
 * Manipulates the quality levels.
 */
[ExecuteInEditMode]
public class Settings : MonoBehaviour
{        
    private PopupWindow popupWindowGui = CalvoTra.DuelingBlades.Injection.DuelingBladesInjector.PopupWindow;

    private SettingsGUI settingsGUI;

    private readonly PopupService popupService = CalvoTra.DuelingBlades.Injection.DuelingBladesInjector.PopupService;

    private static readonly SFXVolumeOption SFX_VOLUME_OPTION = new SFXVolumeOption();
    private static readonly MusicVolumeOption MUSIC_VOLUME_OPTION = new MusicVolumeOption();

    /// <summary>
    /// Built in setGraphicsQualityLevel's caller rather than at type load, because they need the
    /// shared preference option; they stay null until Start has run.
    /// </summary>
    private static GraphicsLowOption GRAPHICS_LOW_OPTION;
    private static GraphicsMediumOption GRAPHICS_MEDIUM_OPTION;
    private static GraphicsHighOption GRAPHICS_HIGH_OPTION;

    private GraphicsPlayerPrefsOption graphicsPlayerPrefsOption;

    /// <summary>
    /// Last quality level seen by FixedUpdate; it starts at 0, so the first check finds a change
    /// whenever the current level is above 0.
    /// </summary>
    private int qualityLevel;

    private void Start() {
        setStartGraphicsSettings();
        this.enabled = false;
        
    }

    void FixedUpdate() {
        if ((int)QualitySettings.currentLevel != qualityLevel) {
            qualityLevel = (int)QualitySettings.currentLevel;
            
            // Bloom is only adjusted in the main menu, where the camera object is looked up by
            // name.
            if(DuelingBladesLevelParser.Parse(Application.loadedLevelName) == DuelingBladesLevel.MainMenu) {
                
                // Fastest quality turns bloom off; any other level turns it on.
                if(qualityLevel == (int)QualityLevel.Fastest) {
                    GameObject.Find("MainMenuCamera").GetComponent<BloomAndFlares>().enabled = false;
                    
                } else {
                    GameObject.Find("MainMenuCamera").GetComponent<BloomAndFlares>().enabled = true;
                    
                }
            }
        }
    }

    private void setStartGraphicsSettings() {

        GraphicsQualityId qualityId;

        // A saved id takes priority over hardware detection; it is cast without a range check, so
        // an id outside LOW, MEDIUM and HIGH leaves the quality unchanged.
        if(PlayerPrefs.HasKey("Graphics Quality Int Id")) {
            qualityId = (GraphicsQualityId)PlayerPrefs.GetInt("Graphics Quality Int Id");

        } else {

            // Example: 512 MB with shader level 30 gives HIGH; 192 MB with level 20 gives MEDIUM;
            // 128 MB with level 10 gives LOW.
            if(SystemInfo.graphicsMemorySize >= 256 && SystemInfo.graphicsShaderLevel >= 30) {
                qualityId = GraphicsQualityId.HIGH;

            } else if(SystemInfo.graphicsShaderLevel >= 20 && SystemInfo.graphicsMemorySize >= 128) {
                qualityId = GraphicsQualityId.MEDIUM;

            } else {
                qualityId = GraphicsQualityId.LOW;

            }
            
        }
        
        // All three graphics options share this one preference object, built from the chosen id.
        graphicsPlayerPrefsOption = new GraphicsPlayerPrefsOption((int)qualityId);

        GRAPHICS_LOW_OPTION = new GraphicsLowOption(graphicsPlayerPrefsOption);
        GRAPHICS_MEDIUM_OPTION = new GraphicsMediumOption(graphicsPlayerPrefsOption);
        GRAPHICS_HIGH_OPTION = new GraphicsHighOption(graphicsPlayerPrefsOption);

        setGraphicsQualityLevel((int)qualityId);

    }

    /// <summary>
    /// LOW, MEDIUM and HIGH become Fastest, Good and Fantastic; any other id falls through the
    /// switch and changes nothing.
    /// </summary>
    private void setGraphicsQualityLevel(int id) {
        
        switch((GraphicsQualityId)id) {

            case GraphicsQualityId.LOW:
                QualitySettings.currentLevel = QualityLevel.Fastest;
                break;

            case GraphicsQualityId.MEDIUM:
                QualitySettings.currentLevel = QualityLevel.Good;
                break;

            case GraphicsQualityId.HIGH:
                QualitySettings.currentLevel = QualityLevel.Fantastic;
                break;
        }
    }

    private void OnSettingsButtonClicked() {
        // The popup shows an empty message, music and SFX volume, then the three graphics choices;
        // the graphics entries exist only after Start has built them.
        popupWindowGui.Enable_Popup(Popup.OPTIONS_SETTINGS, new PopupOption[] { new TextOption(TextOptionType.MESSAGE, string.Empty), MUSIC_VOLUME_OPTION,
                                    SFX_VOLUME_OPTION, GRAPHICS_LOW_OPTION, GRAPHICS_MEDIUM_OPTION, GRAPHICS_HIGH_OPTION });
    }
}
