/*
 * Drives the developer login scene. Start wires up the GUI and the shared server callbacks, loads
 * the game config, then runs CheckGameUpdates. Depending on how many asset bundles need
 * refreshing, CheckGameUpdates starts a full update, a partial update or neither. The login
 * controls stay hidden until OnSuccessfulUpdate shows them. After that, the GUI's connect request
 * reaches ConnectToServer, which resolves the server address and starts the game connection. The
 * class also acts as the update handler, reporting status, errors and coroutine work back to this
 * scene.
 */
using System.Collections;
using System.Net;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.DevLogin.CM;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Misc;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Popup_Window.Options;
using CalvoTra.DuelingBlades.StartupPage;
using CalvoTra.Duelingblades.Network;
using CalvoTra.UnityCommons.Util;
using CalvoTra.UnityCommons.Util.Loading;
using UnityEngine;

public class DevLogin : MonoBehaviour, MobileGameUpdateHandler
{
    private const string CONFIG_LOAD_MESSAGE = "Initializing Configuration...";
    private const string LOADING_BAR_TEXT = "Updating Dueling Blades";
    private const string CHECKING_UPDATES_MESSAGE = "Checking for updates...";
    private const string SUCCESS_UPDATE_MESSAGE = "Successfully updated Dueling Blades";

    /// <summary>
    /// Closing the error popup quits the application instead of just dismissing it.
    /// </summary>
    private class ErrorButtonOption : ButtonOption
    {
        public ErrorButtonOption() : base(ButtonOptionType.CLOSE_POPUP)
        {
        }

        public override void HandleEvent()
        {
            Application.Quit();
        }
    }

    string accountName;
    public string IosConfigXmlUrl;
    public string AndroidConfigXmlUrl;
    public string ConfigName;
    public string ServerIp;
    public bool ForceServerIp;
    DevLoginGUI devLoginGUI;

    /// <summary>
    /// These services are read from the static injector when the component is created, before Start
    /// runs.
    /// </summary>
    private IServerConnectionService serverConnectionService = DuelingBladesInjector.IServerConnectionService;
    private ServerConnectionCallbacks serverConnectionCallbacks = DuelingBladesInjector.ServerConnectionCallbacks;
    private GameConfig gameConfig = DuelingBladesInjector.GameConfig;
    private ILoadingTaskUtil loadingUtil = DuelingBladesInjector.ILoadingTaskUtil;
    private LoadingBar loadingBar = DuelingBladesInjector.LoadingBar;
    private PopupService popupService = DuelingBladesInjector.PopupService;
    private DuelingBladesCharacterGeneratorFactory characterGeneratorFactory = DuelingBladesInjector.DuelingBladesCharacterGeneratorFactory;
    private AnimationTemplateData animationTemplateData = DuelingBladesInjector.AnimationTemplateData;
    private PlatformService platformService = DuelingBladesInjector.PlatformService;

    private static string nextScene = "PlayerCreate";


    /// <summary>
    /// The order matters. The config must be initialized before the version name, the server port
    /// and the bundle list are read from GameConfig, and the update check only runs once the config
    /// has loaded.
    /// </summary>
    IEnumerator Start()
    {
        GameObject uiObject = GameObject.Find("DevLoginGUI");
        devLoginGUI = uiObject.GetComponent<DevLoginGUI>();
        devLoginGUI.Init();
        devLoginGUI.OnConnectToServerRequested += this.ConnectToServer;
        devLoginGUI.SetMessage(CONFIG_LOAD_MESSAGE);
        devLoginGUI.ShowLoginObjects(false);
        serverConnectionCallbacks.OnConnectedToServer += this.OnConnectedToServer;
        serverConnectionCallbacks.OnAuthorizedToServer += this.OnAuthorizedToServer;

        // On Android, iPhone and the web players the config is downloaded and initialized from raw
        // bytes with a key. Every other platform loads it as text from Resources.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform==RuntimePlatform.WindowsWebPlayer)
        {
            WWW www = new WWW(getConfigURL());
            yield return www;
            gameConfig.Initialize(www.bytes, "CONFIG_DECRYPTION_KEY_PLACEHOLDER");
        }
        else
        {
            TextAsset xmlAsset = (TextAsset)Resources.Load("Config/" + ConfigName, typeof(TextAsset));
            gameConfig.Initialize(xmlAsset.text);
        }

        devLoginGUI.SetVersionName(GameConfig.GetStringParam("VERSION_NAME"));
        Debug.Log("====== Application data path: " + Application.persistentDataPath);

        PlatformService.platformType = PlatformType.DEVEVELOPER_TESTING;
        CheckGameUpdates();
    }

    private string getConfigURL()
    {
        // Outside the editor the iOS URL is returned on iPhone and the Android URL on every other
        // platform.
        return Application.isEditor ? "file://" + Application.dataPath + "/Resources/Config/" + ConfigName : (Application.platform == RuntimePlatform.IPhonePlayer ? this.IosConfigXmlUrl : this.AndroidConfigXmlUrl);
    }

    /// <summary>
    /// With 5 bundles in the config, 5 needing updates starts the full update task, 2 starts a
    /// partial update of just those 2, and 0 goes straight to success. With an empty bundle list
    /// the counts are both 0, so the full-update branch is taken.
    /// </summary>
    private void CheckGameUpdates()
    {
        SetStatusMessage(CHECKING_UPDATES_MESSAGE);
        var neededUpdates = GameAssetUpdaterUtil.GetBundlesNeedingUpdates();

        if (neededUpdates.Count == GameConfig.GetAssetBundleInfos().Count)
        {
            LoadingStatus status = this.loadingUtil.ExecuteLoadingTasks(new FullGameAssetsUpdateTask(this));
            this.loadingBar.loadingBarOn(LOADING_BAR_TEXT, status); 
        } 
        else if (neededUpdates.Count > 0)
        {
            LoadingStatus status = this.loadingUtil.ExecuteLoadingTasks(new GameAssetsUpdateTask(neededUpdates, this));
            this.loadingBar.loadingBarOn(LOADING_BAR_TEXT, status); 
        } 
        else
        {
            this.OnSuccessfulUpdate();
        }
    }

    /// <summary>
    /// Removes the handlers from the injector-shared callbacks so they no longer point at this
    /// destroyed component.
    /// </summary>
    void OnDestroy()
    {
        serverConnectionCallbacks.OnConnectedToServer -= this.OnConnectedToServer;
        serverConnectionCallbacks.OnAuthorizedToServer -= this.OnAuthorizedToServer;
    }

    /// <summary>
    /// Called by the GUI's OnConnectToServerRequested event, which Start subscribes to. The account
    /// name is handed to the connection service before the connection starts.
    /// </summary>
    private void ConnectToServer(string accountName)
    {
        this.accountName = accountName;
        devLoginGUI.SetMessage("Connecting to server ...");

        IPAddress remoteIP = getRemoteIP();
        int port = GameConfig.GetIntParam("SERVER_PORT");
        serverConnectionService.AccountName = accountName;
        serverConnectionService.StartGameConnection(remoteIP, port);
    }

    private void OnAuthorizedToServer()
    {
        devLoginGUI.SetMessage("AuthorizedToServer");
    }

    private void OnConnectedToServer()
    {
        devLoginGUI.SetMessage("Connected to server. Login in...");
    }

    private IPAddress getRemoteIP()
    {
        IPAddress remoteIP;
        if (!IPAddress.TryParse(GameConfig.GetStringParam("SERVER_ADDRESS"), out remoteIP))
        {
            remoteIP = new IPAddress(new byte[]{127,0,0,1});
            Debug.LogError("Invalid Server Address");
        }

        if (this.ForceServerIp)
        {
            IPAddress.TryParse(this.ServerIp, out remoteIP);
        }

        return remoteIP;
    }

    #region StartupPage.MobileGameUpdateHandler implementation

    public void SetStatusMessage(string statusMessage)
    {
        this.devLoginGUI.SetMessage(statusMessage);
    }

    public void OnError(string error)
    {
        this.popupService.DisplayError(error, new ErrorButtonOption());
    }

    /// <summary>
    /// This is the point at which login becomes possible: the character generator factory is
    /// initialized and the login controls hidden in Start are shown.
    /// </summary>
    public void OnSuccessfulUpdate()
    {
        this.characterGeneratorFactory.Initialize();
        this.devLoginGUI.SetMessage(SUCCESS_UPDATE_MESSAGE);
        this.devLoginGUI.ShowLoginObjects(true);
    }

    /// <summary>
    /// Invokes the delegate and runs the enumerator it returns as a coroutine on this
    /// MonoBehaviour.
    /// </summary>
    public void StartThreadedTask(ThreadedTask threadedFunction)
    {
        StartCoroutine(threadedFunction());
    }

    #endregion
}
