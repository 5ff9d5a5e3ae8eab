using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Popup_Window.Options;

/// <summary>
/// Opens a popup chosen by its Popup enum value. The options may be empty.
/// </summary>
public interface PopupWindowGUI : CloseablePopupWindow
{
    /// <param name="popupId">Reference to class stored in Enum called Popup</param>
    /// <param name="options">Optional paramater for options.</param>
    void EnablePopup(Popup popupId, params PopupOption[] options);
}
