/// <summary>
/// Abstract base for the login screen. Subclasses implement message, version and login-control
/// display, and call RequestConnectToServer, which raises OnConnectToServerRequested only when a
/// handler is subscribed.
/// </summary>
public abstract class DevLoginGUI : GUIController
{
    public delegate void ConnectToServerRequestedEvent(string accountName);

    public event ConnectToServerRequestedEvent OnConnectToServerRequested;

    protected void RequestConnectToServer(string accountName)
    {
        if (OnConnectToServerRequested != null)
        {
            OnConnectToServerRequested(accountName);
        }
    }

    public abstract void SetMessage(string message);
    public abstract void SetVersionName(string versionName);
    public abstract void ShowLoginObjects(bool show);
}
