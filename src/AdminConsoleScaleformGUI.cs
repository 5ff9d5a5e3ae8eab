/*
 * Admin console view whose overrides all do nothing, so calls on it have no effect.
 */
using UnityEngine;

public class AdminConsoleScaleformGUI : AdminConsoleGUI
{
    internal override void SetCanUseAdminConsole(bool val)
    {
    }

    internal override void AppendConsoleMessage(string msg)
    {
    }

    internal override void HideConsole()
    {
    }
}
