/*
 * UI row that shows a mission's name and progress text. SetValues fills the labels, and on its
 * first call only it hooks the button's click to open the mission description popup.
 */
using UnityEngine;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Missions;
using CalvoTra.DuelingBlades.Popup_Window;

public class MissionListEntry : MonoBehaviour {
    public UILabel name;
    public UILabel percent;
	
	public UIButton button;
    private PopupService popupService;

    private MissionTemplate mt;

    private bool initialized = false;

    public void SetValues(MissionTemplate mt, string percent) {
        this.mt = mt;
        name.text = mt.Name;
        this.percent.text = percent;

        Init();
    }

    private void OnDestroy() {
        if (initialized) {
            // Unsubscribes only if Init ran, so an entry that was never given values leaves the
            // listener alone.
            UIEventListener.Get(button.gameObject).onClick -= OnMissionEntryClick;
        }
    }

    private void Init() {
        if (!initialized) {
            initialized = true;

            popupService = DuelingBladesInjector.PopupService;

            UIEventListener.Get(button.gameObject).onClick += OnMissionEntryClick;
        }
    }

    private void OnMissionEntryClick(GameObject go) {
        popupService.DisplayMissionDescription(mt);
    }
}
