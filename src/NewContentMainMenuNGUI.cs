/*
 * Shows or hides the main menu's "new" icons according to the flags of the injected
 * NewContentService. UpdateIcons reads every flag and toggles one icon per flag. It runs on Start,
 * whenever the component is enabled again, and whenever the service raises OnNewContentChanged.
 * The subscription made in Start is removed in OnDestroy.
 */
using UnityEngine;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.NewContent;
using CalvoTra.DuelingBlades.Inn.gui;


public class NewContentMainMenuNGUI : MonoBehaviour {
    public GameObject missionNewIcon;
    public GameObject classTreeNewIcon;
    public GameObject skillsNewIcon;
    public GameObject itemShopNewIcon;
    public GameObject trainingNewIcon;
    public GameObject alliesNewIcon;
    public GameObject rankingNewIcon;
    public GameObject characterNewIcon;

    /// <summary>
    /// Taken from the injector when the field is initialized, so the service must be registered
    /// before this component is created.
    /// </summary>
    private NewContentService newContentService = DuelingBladesInjector.NewContentService;

    void Start() {
        UpdateIcons();
        newContentService.OnNewContentChanged += UpdateIcons;
    }

    /// <summary>
    /// Refreshes on re-enable because UpdateIcons ignores change events while the object is
    /// inactive.
    /// </summary>
    void OnEnable() {   
        UpdateIcons();
    }

    void OnDestroy() {
        newContentService.OnNewContentChanged -= UpdateIcons;
    }

    private void UpdateIcons() {
        // Skips updates while inactive, and OnEnable catches up when the menu is shown again.
        if(!active) {
            return;
        }

        UpdateMissionIcon (newContentService.IsNewMission);
        UpdateClassTreeIcon (newContentService.IsNewCp);
        UpdateSkillsIcon (newContentService.IsNewSkill);
        UpdateCharacterIcon (newContentService.IsCharacterMenuItemNew);
        UpdateAlliesIcon (newContentService.IsAlliesMenuItemNew);
        UpdateRankingIcon (newContentService.IsRankingMenuItemNew);
        UpdateTrainingIcon (newContentService.IsTrainingMenuItemNew);
        UpdateItemShopIcon (newContentService.IsItemShopMenuItemNew);
    }

    private void UpdateMissionIcon(bool isVisible) {
        // Calls SetActiveRecursively only when the state actually differs, so repeated updates
        // with the same flag do nothing.
        if (missionNewIcon.active != isVisible) {
            missionNewIcon.SetActiveRecursively(isVisible);
        }
    }

    private void UpdateClassTreeIcon(bool isVisible) {
        if (classTreeNewIcon.active != isVisible) {
            classTreeNewIcon.SetActiveRecursively(isVisible);
        }
    }

    private void UpdateSkillsIcon(bool isVisible) {
        if (skillsNewIcon.active != isVisible) {
            skillsNewIcon.SetActiveRecursively(isVisible);
        }
    }

    public void UpdateCharacterIcon(bool isVisible) {
        if (characterNewIcon.active != isVisible) {
            characterNewIcon.SetActiveRecursively(isVisible);
        }
    }

    public void UpdateRankingIcon(bool isVisible) {
        if (rankingNewIcon.active != isVisible) {
            rankingNewIcon.SetActiveRecursively(isVisible);
        }
    }

    public void UpdateAlliesIcon(bool isVisible) {
        if (alliesNewIcon.active != isVisible) {
            alliesNewIcon.SetActiveRecursively(isVisible);
        }
    }

    public void UpdateTrainingIcon(bool isVisible) {
        if (trainingNewIcon.active != isVisible) {
            trainingNewIcon.SetActiveRecursively(isVisible);
        }
    }
    
    public void UpdateItemShopIcon(bool isVisible) {
        if (itemShopNewIcon.active != isVisible) {
            itemShopNewIcon.SetActiveRecursively(isVisible);
        }
    }
}
