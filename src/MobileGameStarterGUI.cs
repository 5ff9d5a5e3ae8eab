/*
 * Base for the mobile login screen. Subclasses show the version and status text and toggle the
 * login options. Their protected helpers raise the matching login event only when a handler is
 * subscribed.
 */
using System;
using UnityEngine;

public abstract class MobileGameStarterGUI : GUIController
{
    public event Action OnLoginWithFacebook;
    public event Action OnLoginWithGameCenter;
    public event Action OnLoginWithAndroidDevice;

    public abstract void SetVersion(string getStringParam);
    public abstract void SetStatusMessage(string checkingUpdatesMessage);
    public abstract void ShowLoginOptions(bool show);

    protected void LoginWithFacebook()
    {
        // Invoking an event that has no subscribers would throw a NullReferenceException, so each
        // helper checks first.
        if (OnLoginWithFacebook != null)
        {
            OnLoginWithFacebook();
        }
    }

    protected void LoginWithGameCenter()
    {
        if (OnLoginWithGameCenter != null)
        {
            OnLoginWithGameCenter();
        }
    }

    protected void LoginWithAndroidDevice()
    {
        if (OnLoginWithAndroidDevice != null)
        {
            OnLoginWithAndroidDevice();
        }
    }
}
