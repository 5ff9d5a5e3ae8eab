/*
 * Base for settings button views; subclasses raise OnSettingsClicked, and raising it with no
 * subscribers does nothing.
 */
using UnityEngine;

public class SettingsGUI : MonoBehaviour
{
    public delegate void OnSettingsClickedEvent();
    public event OnSettingsClickedEvent OnSettingsClicked;
    protected void FireSettingsCalledEvent() {
        if (OnSettingsClicked != null) {
            OnSettingsClicked();
        }
    }
}
