/*
 * Loads the game config and then starts platform login. In the web player it fetches the config
 * from ConfigXmlURL and runs script in the page. That script calls back OnKongregateAPILoaded when
 * Kongregate support exists, or InitializeForFacebook otherwise. On other platforms it loads a
 * local test config and uses a test token or a simulated Kongregate login. Each path sends the
 * platform type, user id and token to the FacebookConnector object by SendMessage before the game
 * connection starts. The static RequestIds and FeedId keep invite and feed data from the launch
 * URL.
 */
using System;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.DuelingBlades.Injection;
using UnityEngine;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Config;
using System.Collections;
using CalvoTra.UnityCommons.Util;
using CalvoTra.UnityCommons.Analytics;

public class GameStarter : MonoBehaviour
{
    /// <summary>
    /// Holds validated numeric request ids from the launch URL, or "kong_" followed by a Kongregate
    /// inviter id.
    /// </summary>
    public static string RequestIds;
    public static string FeedId;


    public string ConfigXmlURL;
    public string TestFacebookAcessCode;
    public string DecryptConfigKey;

    public string TestConfigName = "dev_config";
    public DuelingBladesGameConnection DuelingBladesGameConnection;

    public string TestKongregateUserString;
    public bool testKongregate;

    /// <summary>
    /// These are taken from the injector when the component is constructed.
    /// </summary>
    private GameConfig gameConfig = DuelingBladesInjector.GameConfig;
    private AnalyticsService analytics = DuelingBladesInjector.AnalyticsService;

    // Use this for initialization
    IEnumerator Start()
    {
        Debug.Log("GAME PLATFORM: " + Application.platform);
        if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            WWW configXmlWWW = new WWW(ConfigXmlURL);
            // Waits for the config request to finish before its bytes are read.
            yield return configXmlWWW;

            // Must run before splash.LoadedConfig, which reads VERSION_NAME from the config.
            gameConfig.Initialize(configXmlWWW.bytes, DecryptConfigKey);     // INFO: making this call sets the game config

            GameObject mainCamera = GameObject.Find("Main Camera");
            var splash = mainCamera.GetComponent<SplashPage>();
            splash.LoadedConfig();

            // Initialize Facebook
            Application.ExternalEval("if(typeof(kongregateUnitySupport) != 'undefined'){kongregateUnitySupport.initAPI('GameStarter', 'OnKongregateAPILoaded');}else{ var player = unityObject.getObjectById('unityPlayer');player.SendMessage('GameStarter', 'InitializeForFacebook','');};");
        }
        else
        {
            GameObject platformConnector = GameObject.Find("FacebookConnector");
            platformConnector.SendMessage("SetFacebookAccessToken", TestFacebookAcessCode);
            string configPath = "file://" + Application.dataPath + "/Resources/Config/" + TestConfigName;
            WWW configXmlWWW = new WWW(configPath);
            yield return configXmlWWW;
            GameObject mainCamera = GameObject.Find("Main Camera");
            var splash = mainCamera.GetComponent<SplashPage>();

            gameConfig.Initialize(configXmlWWW.bytes, DecryptConfigKey);
            splash.LoadedConfig();

            // Simulates a Kongregate login with the test string and no inviter, which leaves
            // RequestIds unchanged.
            if (testKongregate)
            {
                OnKongregateUserLogIn(TestKongregateUserString);
                OnKongregateInviterId(null);
            }
            else
            {
                DuelingBladesGameConnection.StartGameConnection();
            }
        }

    }

    private void InitializeForFacebook(string unused)
    {
        // Reads the page's source URL and takes the text after the first '?', for example
        // "accessToken=a&userId=5".
        string gameInit = Application.srcValue;
        string queryString = gameInit.Split('?')[1];
        string[] paramSplt = queryString.Split('&');

        string fbAccessToken = GetParam("accessToken", paramSplt);
        string platformType = GetParam("platformType", paramSplt);
        string fbUserIdStr = GetParam("userId", paramSplt);
        string sandbox = GetParam("sandbox", paramSplt);


        Debug.Log("FACEBOOK " + queryString);

        // Request ids are kept only when every comma-separated part is a number.
        RequestIds = validateRequestIds(GetParam("request_ids", paramSplt));
        FeedId = GetParam("feed_id", paramSplt);
        GameObject platformConnector = GameObject.Find("FacebookConnector");

        // GetParam returns an empty string for missing parameters, so those are skipped. Values
        // that are present are parsed strictly, and Enum.Parse, long.Parse and bool.Parse throw on
        // bad text.
        if (platformType != string.Empty)
        {
            platformConnector.SendMessage("SetPlatformType", (PlatformType)Enum.Parse(typeof(PlatformType), platformType));
        }

        if (fbUserIdStr != string.Empty)
        {
            platformConnector.SendMessage("SetUserId", long.Parse(fbUserIdStr));
        }

        if (sandbox != string.Empty)
        {
            PlatformService.SandboxMode = bool.Parse(sandbox);
        }

        // The token is sent even when it is empty.
        platformConnector.SendMessage("SetFacebookAccessToken", fbAccessToken);

        DuelingBladesGameConnection.StartGameConnection();
    }

    private void OnKongregateAPILoaded(string userInfoString)
    {
        (analytics as DuelingBladesAnalyticsService).RegisterKongregateAnalytics();

        // Registers a page login listener that sends "user_id|username|token" to
        // CheckUserLoginInfo, so a later login is checked again.
        Application.ExternalEval(
            "kongregate.services.addEventListener('login',function(event){" +
            "var user_id = kongregate.services.getUserId();" +
            "var username = kongregate.services.getUsername();" +
            "var token = kongregate.services.getGameAuthToken();" +
            "var userInfoString = [user_id,username,token].join('|');" +
            "kongregateUnitySupport.getUnityObject().SendMessage('GameStarter', 'CheckUserLoginInfo', userInfoString);" +
            "});");

        // Checks the current login state straight away as well.
        CheckUserLoginInfo(userInfoString);
    }

    private void CheckUserLoginInfo(string userInfoString)
    {
        // Backslashes are escaped first, so the backslashes added for quotes and line breaks are
        // not doubled. This keeps the text inside the single-quoted script literal below.
        string escapedUserInfo = userInfoString == null ? null : userInfoString.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
        Application.ExternalEval("if(kongregate.services.isGuest()){" +
        "kongregateUnitySupport.getUnityObject().SendMessage('GameStarter', 'OnKongregateGuestUser','');" +
        "}else{kongregateUnitySupport.getUnityObject().SendMessage('GameStarter','OnKongregateUserLogIn','" + escapedUserInfo + "');}");
    }

    private void OnKongregateGuestUser(string msg)
    {
        GameObject mainCamera = GameObject.Find("Main Camera");
        var splash = mainCamera.GetComponent<SplashPage>();
        splash.ReceivedGuestUser();
    }


    private void OnKongregateUserLogIn(string userInfoString)
    {
        GameObject mainCamera = GameObject.Find("Main Camera");
        var splash = mainCamera.GetComponent<SplashPage>();
        splash.ReceivedNonGuestUser();
        Debug.Log("KONGREGATE: " + userInfoString);
        // Expects "id|name|token", for example "42|player|tok" gives user id 42.
        string[] strSplit = userInfoString.Split('|');
        long userId = long.Parse(strSplit[0]);
        string username = strSplit[1];
        string gameToken = strSplit[2];

        GameObject platformConnector = GameObject.Find("FacebookConnector");
        platformConnector.SendMessage("SetPlatformType", PlatformType.KONGREGATE);
        platformConnector.SendMessage("SetUserId", userId);
        platformConnector.SendMessage("SetFacebookAccessToken", gameToken);

        // The page script reads kv_inviter from the page URL's query, or uses an empty string, and
        // sends it to OnKongregateInviterId.
        Application.ExternalEval("var url = window.location.href;" +
        "var parameters = url.slice(url.indexOf('?') + 1).split('&');" +
        "var result = {};" +
        "for(var i = 0;  i < parameters.length; i++) {" +
            "var parameter = parameters[i].split('=');" +
            "result[parameter[0]] = parameter[1];" +
        "}" +
        "var inviterId = '';" +
        "if(result['kv_inviter']){" +
            "inviterId = result['kv_inviter'];" +
        "}" +
        "kongregateUnitySupport.getUnityObject().SendMessage('GameStarter', 'OnKongregateInviterId', inviterId);");
    }

    private void OnKongregateInviterId(string inviterId)
    {
        Debug.Log("KONGREGATE INVITER ID: " + inviterId);
        // Null or empty leaves RequestIds as it is. Inviter "77" becomes "kong_77".
        if (inviterId != string.Empty && inviterId != null)
        {
            GameStarter.RequestIds = "kong_" + inviterId;
        }

        DuelingBladesGameConnection.StartGameConnection();
    }

    private string validateRequestIds(string requestIds)
    {
        // Worked examples: "12,34" is kept, while "12,x" or an empty string returns an empty
        // string.
        string[] ids = requestIds.Split(',');

        foreach (string id in ids)
        {
            long idLong;
            if (!long.TryParse(id, out idLong))
            {
                return string.Empty;
            }
        }

        return requestIds;
    }

    private string GetParam(string requestedParam, string[] gameParamsSPlt)
    {
        // The first matching key wins. Only the text between the first and second '=' is returned,
        // so "a=b=c" gives "b".
        for (int i = 0; i < gameParamsSPlt.Length; i++)
        {
            string[] keyValueArr = gameParamsSPlt[i].Split('=');
            string param = keyValueArr[0];

            string value = keyValueArr[1];

            if (param.Equals(requestedParam))
            {
                return value;
            }
        }

        return string.Empty;
    }

    private void StartGame()
    {

    }

}
