/*
 * Popup GUI whose enable does nothing and whose disable only raises OnPopupDisabledEvent when
 * something has subscribed.
 */
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Popup_Window.Options;
using UnityEngine;

public class PopupWindowScaleformGUI : MonoBehaviour, CloseablePopupWindow, PopupWindowGUI{

    public event PopupDisabledEvent OnPopupDisabledEvent;

    public void Disable_Popup()
    {
        if (OnPopupDisabledEvent != null) OnPopupDisabledEvent();
    }

    public void EnablePopup(Popup id, params PopupOption[] options)
    {
    }
}
