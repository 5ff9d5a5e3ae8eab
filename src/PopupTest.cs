/*
 * Test behaviour for popups: when the Inspector popup changes it closes the current one and opens
 * the new one, and ticking Reload reloads the template data and reopens the popup.
 */
using CalvoTra.DuelingBlades;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.DataContainers;
using UnityEngine;

public class PopupTest : MonoBehaviour
{
	private PopupWindow popupWindowGui;
	private PopupWindowTemplateData popupWindowTemplateData;

	public Popup popup;

	public bool Reload;

	private Popup prevPopup;

	private void Start()
	{
		popupWindowGui = DuelingBladesInjector.PopupWindow;
		popupWindowTemplateData = DuelingBladesInjector.PopupWindowTemplateData;
	}

	private void FixedUpdate()
	{
		// prevPopup starts at the default value, so a popup left at that value opens only through
		// Reload.
		if(popup != prevPopup)
		{
			prevPopup = popup;
			popupWindowGui.Disable_Popup();
			popupWindowGui.Enable_Popup(popup);
		}

		if(Reload)
		{
			// The flag is cleared first so that one tick of the box causes exactly one reload.
			Reload = false;
			popupWindowGui.Disable_Popup();
			popupWindowTemplateData.Reload();
			popupWindowGui.Enable_Popup(popup);
		}
	}
}
