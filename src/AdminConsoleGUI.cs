/*
 * Base class for admin console views: subclasses show text and permission state, and typed lines
 * are raised through onAdminConsoleMessageEvent to the controller.
 */
using UnityEngine;

public abstract class AdminConsoleGUI : MonoBehaviour
{
    internal bool IsAdminConsoleInitialized;

    internal delegate void AdminConsoleMessageEvent(string msg);
    internal event AdminConsoleMessageEvent onAdminConsoleMessageEvent;

    internal abstract void SetCanUseAdminConsole(bool val);

    internal abstract void AppendConsoleMessage(string msg);

    internal abstract void HideConsole();

    /// <summary>
    /// Hides MonoBehaviour.SendMessage; with no subscriber the message is dropped silently.
    /// </summary>
    protected new void SendMessage(string msg)
    {
        if (onAdminConsoleMessageEvent != null)
        {
            onAdminConsoleMessageEvent(msg);
        }
    }
}
