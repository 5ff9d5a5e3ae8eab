/*
 * Draws the admin console with immediate-mode GUI. Once SetCanUseAdminConsole(true) has been
 * called, a back-quote key release opens it, and it stays open until HideConsole is called. While
 * open, OnGUI draws a background over the top third of the screen, the message log and a focused
 * text field. Enter sends the trimmed line through the base SendMessage and clears the field.
 * Appended messages are kept to the last MAX_NUM_OF_ROWS rows, and the log starts with the welcome
 * text.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AdminConsoleUnityGUI : AdminConsoleGUI
{
    public GUISkin GSkin;
    public Texture2D BackGround;
    private bool hasPermissionsToUseConsole = false;
    private bool isDisplayed = false;
    public string Message = DEFAULT_TEXT;
    private string command = string.Empty;

    /// <summary>
    /// Cap used by AppendConsoleMessage, so the label does not grow without bound.
    /// </summary>
    private static int MAX_NUM_OF_ROWS = 20;
    private static string DEFAULT_TEXT =
        "############################################################\n" +
        "Welcome to admin console of Dueling Blades game.\n" +
        "Type a command to send it to server.\n" +
        "For a list of admin commands type 'list'.\n" +
        "To close this console type command 'q' (without '').\n" +
        "############################################################\n\n";

    void Start()
    {
		DisableForMobileHelper.disableForMobile (this);
    }

    void Update()
    {
        // Without permission the console can never be opened, though it stays open if it already
        // was.
        if (!hasPermissionsToUseConsole)
        {
            return;
        }

        if (!isDisplayed && Input.GetKeyUp(KeyCode.BackQuote))
        {
            isDisplayed = true;
        }
    }

    void OnGUI()
    {
        if (!isDisplayed)
        {
            return;
        }

        GUI.skin = GSkin;
        GUI.depth = 0;
        // Integer division: a 1080-pixel screen gives 360, so the label spans 0-340 and the
        // 15-pixel text field starts at 340.
        float height = Screen.height / 3;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, height), BackGround);
        GUI.Label(new Rect(0, 0, Screen.width, height - 20), Message);
        GUI.SetNextControlName("admin_console");
        command = GUI.TextField(new Rect(0, height - 20, Screen.width, 15), command);

        // Checks raw keyboard input this frame for Enter; OnGUI can run several times per frame,
        // so the empty-line check in SendCommand matters.
        if (Input.inputString.IndexOfAny(new[] {'\n', '\r'}) != -1)
        {
            SendCommand();
        }
        // Focus is forced every pass so typing always lands in the console field.
        GUI.FocusControl("admin_console");
    }

    private void SendCommand()
    {
        // Blank or whitespace-only input is ignored and stays in the field.
        var str = command.Trim();
        if (str.Length == 0)
        {
            return;
        }
        
        command = string.Empty;

        SendMessage(str);
    }

    internal override void AppendConsoleMessage(string msg)
    {
        // Appends after a newline, then keeps only the last 20 rows.
        this.Message = CalvoTra.UnityCommons.Util.StringUtil.LastNRows(this.Message + "\n" + msg, MAX_NUM_OF_ROWS);
    }

    internal override void SetCanUseAdminConsole(bool val)
    {
        hasPermissionsToUseConsole = val;
    }

    internal override void HideConsole()
    {
        this.isDisplayed = false;
    }
}
