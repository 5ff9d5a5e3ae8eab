/*
 * Each scene load is matched to MainMenu or Inn, and a hint starts only when the active player
 * owns more than one class and the hint's own saved setting is not yet its complete value. When a
 * hint starts, the complete value is saved at once, so later loads skip it.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.LoadLevelUtility;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Settings;
using CalvoTra.DuelingBlades.Tutorial.MiscInfo;
using UnityEngine;

/// <summary>
/// Shows one-off hints after a scene load once the player owns more than one class.
/// </summary>
public class MiscInfoTutorial : TutorialManager {
    private CharactersDataContainer charactersDataContainer = DuelingBladesInjector.CharactersDataContainer;
    private SettingsService settingsService = DuelingBladesInjector.SettingsService;

    void Start() {
        Init();
    }

    /// <summary>
    /// Level loads are handled here instead of being passed to the base class.
    /// </summary>
    protected override void OnLevelWasLoaded(int levelId) {
        // Skipped when there is no character data, since the checks read the active player.
        if (charactersDataContainer != null) {
            // Any other level matches no case in the switch, so nothing happens.
            DuelingBladesLevel loadedLevel = DuelingBladesLevelParser.Parse(Application.loadedLevelName);
            switch (loadedLevel) {
                case DuelingBladesLevel.MainMenu:
                    checkMainMenuTutorials();
                    break;
                case DuelingBladesLevel.Inn:
                    checkInnTutorials();
                    break;
            }
        }
    }

    private void checkInnTutorials() {
        checkInnNewClassTutorial();
    }

    private void checkInnNewClassTutorial() {
        // With one owned class the check fails at once. With two, the hint starts unless the
        // stored byte already equals the complete value.
        if (charactersDataContainer.ActivePlayer.PlayerCommonData.OwnedClasses.Count > 1 &&
            (MiscInfoTutorialState) settingsService.getSetting(typeof(MiscInfoTutorialState), Setting.SECOND_CLASS_EQUIP_TUTORIAL) !=
            MiscInfoTutorialState.INN_NEW_CLASS_TUTORIAL_COMPLETE) {
            ForceStartState(MiscInfoTutorialState.INN_NEW_CLASS_TUTORIAL.ToString(), delay: 0f);
            // The flag is written as soon as the state is started rather than when it ends, so a
            // hint that is cut short is still not shown again.
            settingsService.UpdateSetting(Setting.SECOND_CLASS_EQUIP_TUTORIAL, (byte) MiscInfoTutorialState.INN_NEW_CLASS_TUTORIAL_COMPLETE);
        }
    }

    private void checkMainMenuTutorials() {
        checkLearnClassChangeTutorial();
    }

    private void checkLearnClassChangeTutorial() {
        // The check is the same, but it uses its own SELECT_CLASS_TUTORIAL setting, so this hint
        // is tracked apart from the inn hint.
        if (charactersDataContainer.ActivePlayer.PlayerCommonData.OwnedClasses.Count > 1 &&
            (MiscInfoTutorialState) settingsService.getSetting(typeof(MiscInfoTutorialState), Setting.SELECT_CLASS_TUTORIAL) !=
            MiscInfoTutorialState.CHANGE_CLASS_TUTORIAL_COMPLETE) {
            ForceStartState(MiscInfoTutorialState.CHANGE_CLASS_TUTORIAL.ToString(), delay: 0f);
            settingsService.UpdateSetting(Setting.SELECT_CLASS_TUTORIAL, (byte) MiscInfoTutorialState.CHANGE_CLASS_TUTORIAL_COMPLETE);
        }
    }
}
