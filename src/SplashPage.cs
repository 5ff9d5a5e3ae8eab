/*
 * Draws the web startup splash with immediate-mode GUI. It shows a backdrop (a separate one for
 * Kongregate guests), the version, a note for Mac players, and then either a registration button
 * for guests or one status line. The status comes from flags. GameStarter sets config loading and
 * guest state through public methods. The other flags have private handlers, which other objects
 * can reach only through Unity messages. GetMessage picks the first flag that applies.
 */
using CalvoTra.DuelingBlades.Config;
using UnityEngine;
using CalvoTra.UnityCommons.Util;


/// <summary>
/// OnGUI also runs in the editor without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class SplashPage : MonoBehaviour
{
    public GUISkin gSkin;
    public Texture2D backdrop;
    public Texture2D KongregateGuestBackdrop;
    private string versionName;
    /// <summary>
    /// Starts true and is cleared only by ReceivedFacebookAuth.
    /// </summary>
    private bool waitingForFacebookAuth = true;

    private string errorMsg = "Default error message";
    /// <summary>
    /// Seconds spent waiting for authorization. After 7 seconds the waiting message changes.
    /// </summary>
    private float waitAuthTime;
    private bool isLoading;
    private bool noAccess = false;
    private bool needFbAccess = false;
    private bool errorOccured = false;
    private bool loadedConfig = false;
    private bool accountInUse = false;

    private DuelingBladesGameConnection gameConnection;
    private bool guestUser;

    void Start()
    {
        // Fixes the window at 750x640, not full screen.
        Screen.SetResolution(750, 640, false);
        gameConnection = GameObject.Find("GameStarter").GetComponent<DuelingBladesGameConnection>();
    }

    void  OnGUI()
    {
        if(gSkin != null)
        {
            GUI.skin = gSkin;
        }

        GUIStyle backdropStyle = new GUIStyle();
        if (guestUser)
        {
            backdropStyle.normal.background = KongregateGuestBackdrop;
        }
        else
        {
            backdropStyle.normal.background = backdrop;
        }

        // The size is always taken from the regular backdrop, even when the guest backdrop is
        // drawn.
        GUI.Label(new Rect(0, 0, backdrop.width, backdrop.height), string.Empty, backdropStyle);
        // The version is drawn 20 pixels above the bottom edge of the backdrop.
        GUI.Label(new Rect(5, backdrop.height - 20, 500, 25), versionName, gSkin.GetStyle("versionStyle"));

        if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            GUI.Label(new Rect(Screen.width * .17f, Screen.height * .83f, 500, 25), "Since you are using a MAC, please use the Safari browser.  Other browsers do not work well with the Unity Web Player.", gSkin.GetStyle("macMessageStyle"));
        }

        if (guestUser)
        {
            // A button with no text is placed over a fixed area of the guest backdrop and opens
            // Kongregate's registration box.
            if (GUI.Button(new Rect(284, 555, 182, 71), string.Empty))
            {
                Application.ExternalEval("kongregate.services.showRegistrationBox();");
            }
        }
        else
        {
            GUI.Label(new Rect(125, 475, 500, 40), GetMessage());
        }
    }

    private string GetMessage()
    {
        // Order sets priority: config not loaded, then error, no access, test group, account in
        // use, waiting for authorization, connection attempts used up, and otherwise connecting.
        string msg = string.Empty;

        if (!loadedConfig)
        {
            msg = "Initializing Game...";
        }
        else if (errorOccured)
        {
            msg = errorMsg;
        }
        else if (noAccess)
        {
            msg = "You currently do not have access to the game.  Please try again later.";
        }
        else if (needFbAccess)
        {
            msg = "To participate in the private test, you must be accepted into the Dueling Blades Test Group!";
        }
        else if (accountInUse)
        {
            msg = "This account is already in use";
        }
        else if (waitingForFacebookAuth)
        {
            if (waitAuthTime < 7)
            {
                msg = "Waiting for game authorization...";
                // The wait timer grows only while this branch builds the message, by
                // Time.deltaTime on each call.
                waitAuthTime += Time.deltaTime;
            }
            else
            {
                msg = "Your account has not authorized our game yet!";
            }

        }
        else if (gameConnection.MetMaxAttempts())
        {
            msg = "Failed to connect to the server, Please refresh the page and try again later";
        }
        else
        {
            msg = "Attempting to connect to the server...";
        }
        return msg;
    }

    private void ReceivedFacebookAuth()
    {
        waitingForFacebookAuth = false;
    }

    private void ReceivedNoAccess()
    {
        noAccess = true;
    }

    private void ReceivedNoFBGroup()
    {
        needFbAccess = true;
    }
    
    private void ReceivedAccountInUse()
    {
        accountInUse = true;
    }

    public void LoadedConfig()
    {
        loadedConfig = true;
        // GameConfig must already be initialized, as GameStarter does before calling this.
        versionName = GameConfig.GetStringParam("VERSION_NAME");
    }

    private void AuthErrorCode(string errorCode)
    {
        errorOccured = true;
        // Worked example: code "X" shows "An error occured: X", which outranks every status but an
        // unloaded config.
        errorMsg = "An error occured: " + errorCode;
    }

    public void ReceivedGuestUser()
    {
        guestUser = true;
    }

    public void ReceivedNonGuestUser()
    {
        guestUser = false;
    }
}
