/*
 * Runs an in-battle chat overlay with three states: hidden, showing the transcript, and typing.
 * Update switches between typing and display when Return is released. OnGUI applies the idle
 * timeouts, draws the transcript and, while typing, a text field that sends its trimmed text when
 * Enter shows up in the frame's input. Messages from the battle room callbacks arrive through
 * AppendConsoleMessage, which shows the transcript and appends the new line. The lastActiveTime
 * field, refreshed by all of these paths, drives both timeouts.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.UnityCommons.Util;
using UnityEngine;

[ExecuteInEditMode]
public class BattleFieldChat : MonoBehaviour
{
    public GUISkin GSkin;

    public Vector2 Position;

    public float Width;

    public float Height;

    /// <summary>
    /// The transcript drawn by the label; each incoming message is appended here as a new line.
    /// </summary>
    public string Message = "Rowan: What's up guys?\nTobin: Hello, let's have good game.\nRowan: Ok";

    private string messageToSend = string.Empty;

    private ChatState state = ChatState.HIDE;

    private enum ChatState
    {
        TYPE,

        DISPLAY,

        HIDE
    }

    /// <summary>
    /// Row cap passed to StringUtil.LastNRows when a message is appended.
    /// </summary>
    private static int MAX_NUM_OF_ROWS = 20;

    private CalvoTra.DuelingBlades.BattleRoom.BattleRoomCallbacks battleRoomCallbacks = DuelingBladesInjector.BattleRoomCallbacks;

    private CalvoTra.Duelingblades.Network.IServerConnectionService serverConnectionService = DuelingBladesInjector.IServerConnectionService;

    private float lastActiveTime;

    private void Start()
    {
        // Subscribed in Start and removed in OnDestroy with the same method group, so the handler
        // is detached when the object goes away.
        battleRoomCallbacks.OnChatMessage += AppendConsoleMessage;
    }

    private void OnDestroy()
    {
        battleRoomCallbacks.OnChatMessage -= AppendConsoleMessage;
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Return))
        {
            // Return from hidden or display opens typing and restarts the idle clock; Return while
            // typing only drops back to display.
            if (state == ChatState.HIDE || state == ChatState.DISPLAY)
            {
                lastActiveTime = Time.time;
                state = ChatState.TYPE;
            }
            else
            {
                state = ChatState.DISPLAY;
            }

        }
    }

    private void OnGUI()
    {
        if (state == ChatState.HIDE)
        {
            return;
        }

        // Typing falls back to display after 5 idle seconds, and display hides after 10;
        // lastActiveTime is refreshed on open, typing, send and incoming message.
        if (state == ChatState.TYPE)
        {
            if (Time.time - lastActiveTime > 5.0f)
            {
                state = ChatState.DISPLAY;
            }
        }
        else if (state == ChatState.DISPLAY)
        {
            if (Time.time - lastActiveTime> 10.0f)
            {
                state = ChatState.HIDE;
            }
        }

        GUI.skin = GSkin;

        // Both style names are looked up in GSkin, set just above.
        string style = state == ChatState.TYPE ? "text-active" : "text-inactive";

        GUI.Label(new Rect(Position.x, Position.y, Width, Height), Message, style);

        if (state == ChatState.TYPE)
        {
            GUI.SetNextControlName("chat_console");
            // The old text is kept so any edit can be detected and counted as activity.
            string previousText = messageToSend;
            messageToSend = GUI.TextField(new Rect(Position.x, Position.y + Height + 5, Width, 20), messageToSend);
            if (messageToSend != previousText)
            {
                lastActiveTime = Time.time;
            }
            // Enter is read from Input.inputString, so it is caught inside OnGUI whether or not
            // the text field reacted to it.
            if (Input.inputString.IndexOfAny(new[] { '\n', '\r' }) != -1)
            {
                SendCommand();
            }

            // Focus is forced every frame while typing so keystrokes keep going to the field.
            GUI.FocusControl("chat_console");
        }
    }

    private void SendCommand()
    {
        Debug.Log("Message length: " + messageToSend.Length);
        // Whitespace-only input such as "   " trims to "" and returns early, leaving the field
        // text as it was.
        string msg = messageToSend.Trim();
        Debug.Log("Message:" + msg);
        if (msg.Length == 0)
        {
            return;
        }

        messageToSend = string.Empty;
        lastActiveTime = Time.time;
        serverConnectionService.SendMessageToBattleField(msg);
    }

    public void AppendConsoleMessage(string author, string message)
    {
        // An incoming message opens the transcript but never interrupts typing.
        if (state != ChatState.TYPE)
        {
            state = ChatState.DISPLAY;
        }
        lastActiveTime = Time.time;
        
        string display = author + ": " + message;
        // The new line is joined to the transcript with a newline and the whole text is passed to
        // LastNRows with the cap.
        Message = StringUtil.LastNRows(Message + "\n" +   display, MAX_NUM_OF_ROWS);
    }
}
