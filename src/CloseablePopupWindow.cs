/// <summary>
/// Anything that shows a popup and can be told to disable it.
/// </summary>
public interface CloseablePopupWindow
{
    void Disable_Popup();
}
