/*
 * Draws a settings button with IMGUI at a per-level screen position and raises the settings event
 * when the button is clicked. Start copies the inspector list into a dictionary keyed by level.
 * Each level load then picks that level's entry. OnGUI draws the button only when an entry exists,
 * and greys it out while a popup is shown.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.LoadLevelUtility;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.UnityCommons.Util;
using UnityEngine;
using Object = UnityEngine.Object;

public class SettingsUnityGUI : SettingsGUI
{
    public GUISkin gSkin;
    public string optionButtonGstyle = "BTN_OPTION_SETTINGS";

    [System.Serializable]
    public class SettingsButtonLocation
    {
        public DuelingBladesLevel Level;

        public float ScreenX;
        public float ScreenY;
    }

    public SettingsButtonLocation[] SceneSettingsButtonInfos;
    private SettingsButtonLocation currentSceneButtonInfo = null;

    private readonly PopupService popupService = CalvoTra.DuelingBlades.Injection.DuelingBladesInjector.PopupService;
    private readonly Dictionary<DuelingBladesLevel, SettingsButtonLocation> settingsButtonSceneInfos = new Dictionary<DuelingBladesLevel, SettingsButtonLocation>();


    private void Start() {
        DisableForMobileHelper.disableForMobile(this);
        foreach (var settingsButtonLocation in SceneSettingsButtonInfos) {
            // If two entries share a level, the later one overwrites the earlier.
            settingsButtonSceneInfos[settingsButtonLocation.Level] = settingsButtonLocation;
        }
    }

    private void Update() {

    }

    void OnLevelWasLoaded(int level) {
        // Every scene whose name contains BattleScene uses the BattleScene_1 entry.
        var levelName = Application.loadedLevelName.Contains("BattleScene") ? "BattleScene_1" : Application.loadedLevelName;
        var currentLevel = DuelingBladesLevelParser.Parse(levelName);

        // Levels with no entry clear the button, so OnGUI draws nothing there.
        currentSceneButtonInfo = settingsButtonSceneInfos.ContainsKey(currentLevel) ? settingsButtonSceneInfos[currentLevel] : null;
    }

    private void OnGUI() {
        if(popupService == null) {
            return;
        }

        // Disables the button while any popup is displayed, so it cannot open a second one.
        GUI.enabled = !popupService.IsDisplayingPopup();
        
        if(currentSceneButtonInfo != null) {
            GUI.skin = gSkin;
            GUI.depth = GuiUtil.GUI_LAYER_1;

            // The button takes its size from the style's normal background texture.
            var width = gSkin.GetStyle(optionButtonGstyle).normal.background.width;
            var height = gSkin.GetStyle(optionButtonGstyle).normal.background.height;

            // ScreenX and ScreenY are percentages of the screen that place the button's centre;
            // for example, 50 on an 800-pixel-wide screen with a 64-pixel button gives x = 400 -
            // 32 = 368.
            float x = currentSceneButtonInfo.ScreenX / 100f * Screen.width - width / 2f;
            float y = currentSceneButtonInfo.ScreenY / 100f * Screen.height - height / 2f;

            if(GUI.Button(new Rect(x, y, width, height), string.Empty, optionButtonGstyle)) {
                FireSettingsCalledEvent();
            }
        }
    }
}
