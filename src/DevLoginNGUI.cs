/*
 * Development login screen built on NGUI. Init wires the play button, the version label and the
 * name input to their handlers. Clicking play or submitting the input both go through Login, which
 * checks the name, calls RequestConnectToServer and then hides the login widgets. SetMessage and
 * SetVersionName each store their part and redraw the version label as "version - message". In the
 * editor, the window is set to a fixed windowed resolution first.
 */
using System;
using CalvoTra.UnityCommons.Util.Loading;
using CalvoTra.DuelingBlades.LoadLevelUtility;
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.UnityCommons.Util;

public class DevLoginNGUI : DevLoginGUI
{

	// game is made for this resolution, number can be changed to use other resolution
	private static int WIDTH = 960;
	private static int HEIGHT = 640;

	// input name box
	private static string DEFAULT_TEXT = "acc_name";
	/// <summary>
	/// Kept so that SetVersionName can redraw the label with the last message.
	/// </summary>
	private string message = string.Empty;
	private string accountNameTextField = DEFAULT_TEXT;
	private string versionName;
	private static string nextScene = "PlayerCreate";
	
	// GUI objects
	public UILabel lblInputAccountName;
	public UILabel lblVersion;
	public UIButton btnPlay;
	public UIInput inputBox;
	public UnityEngine.GameObject lblAccountName;
	public UnityEngine.Camera WhiteBackgroundCamera;

	/// <summary>
	/// These services are resolved from the static injector when the component is created.
	/// </summary>
	private PopupService popupService = DuelingBladesInjector.PopupService;

	private ILoadLevelUtil lvlUtil = DuelingBladesInjector.ILoadLevelUtil;
	private LoadingBar loadingBar = DuelingBladesInjector.LoadingBar;
	private IServerConnectionService serverConnectionService = DuelingBladesInjector.IServerConnectionService;
	

	public override void Init ()
	{
		// Only inside the editor; builds keep the device resolution.
		if (UnityEngine.Application.isEditor)
		{
			UnityEngine.Screen.SetResolution(WIDTH, HEIGHT, false);
		}
		
		//NGUI
		this.lblInputAccountName.text = DEFAULT_TEXT;
		
		UIEventListener.Get(this.btnPlay.gameObject).onClick += OnClick_Play;
		// The version label also acts as a button that opens a test error popup.
		UIEventListener.Get(this.lblVersion.gameObject).onClick += this.TestButton;
		
		// On submit, the input sends the message named by functionName to eventReceiver, which
		// reaches OnSubmit on this object; renaming that method breaks the link.
		this.inputBox.eventReceiver = this.gameObject;
		this.inputBox.functionName = "OnSubmit";
		UIEventListener.Get(this.inputBox.gameObject).onClick += OnClick_NameBox;
	}

	//NGUI
	private void OnClick_Play(UnityEngine.GameObject go)
	{
		UnityEngine.Debug.Log("::::: DevLoginNGUI::OnClick_Play :::::");
		Login();
	}
	//NGUI
	private void OnSubmit()
	{
		UnityEngine.Debug.Log("::::: DevLoginNGUI::OnSubmit :::::");
		Login();
	}

	//NGUI
	private void OnClick_NameBox(UnityEngine.GameObject go)
	{
		UnityEngine.Debug.Log("::::: DevLoginNGUI::OnClick_NameBox :::::");
		// Clearing removes the placeholder, and the label shows the caret character so the field
		// looks empty but active.
		this.inputBox.text = string.Empty;
		this.lblInputAccountName.text = inputBox.caratChar;
	}

	//NGUI
	private void Login()
	{
		// Rejects an empty name and the placeholder in any letter case, for example "ACC_NAME";
		// both get an error popup instead of a connect.
		if(this.inputBox.text.ToLower() != DEFAULT_TEXT.ToLower() && this.inputBox.text.Length > 0)
		{
			try
			{
				RequestConnectToServer(inputBox.text);
				// The widgets are hidden only if the connect call returns normally; a thrown
				// exception is swallowed and leaves them visible.
				ShowLoginObjects(false); //NGUI
			}
			catch(Exception)
			{}
		}
		else
		{
			popupService.DisplayError("Please enter your name.");
		}
	}
	
	private void PrintName(string p)
	{
		string s = string.Empty;

		for (int i = 0; i < p.Length; i++)
		{
			// Wraps each character in brackets; for example, "Al" logs "[A][l]", which makes
			// spaces and hidden characters visible.
			s += "[" + p[i]+ "]";
		}
		UnityEngine.Debug.Log("::::: DevLoginNGUI Player Name: " + s, this);
	}

	private void LoadLevelTemp(UnityEngine.GameObject go)
	{
		LoadingStatus loadingStatus = lvlUtil.LoadLevel(DuelingBladesLevel.PlayerCreation);
		loadingBar.loadingBarOn("SomethingFishy is going on", loadingStatus);
	}

	private void TestButton(UnityEngine.GameObject go)
	{
		UnityEngine.Debug.Log("OnClick, test button", this);
		popupService.DisplayError("You've sunk my battleship!");
	}

	//NGUI
	public override void ShowLoginObjects(bool show)
	{
		// SetActiveRecursively toggles each object with all its children; the input is hidden
		// through the parent of its label.
		this.lblAccountName.SetActiveRecursively(show);
		this.btnPlay.transform.gameObject.SetActiveRecursively(show);
		this.lblInputAccountName.transform.parent.gameObject.SetActiveRecursively(show);
	}

	//NGUI
	private void SetVersionText(string message)
	{
		// For example, version "1.2" and message "Connecting" show "1.2 - Connecting"; until
		// SetVersionName runs, the version part formats as empty.
		lblVersion.text = string.Format("{0} - {1}", versionName, message);
	}

	public override void SetMessage(string message)
	{
		this.message = message;
		SetVersionText(this.message);
	}

	public override void SetVersionName(string versionName) 
	{
		this.versionName = versionName;
		SetVersionText(message);
	}
}
