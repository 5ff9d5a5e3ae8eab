/*
 * Development login screen drawn with Unity's immediate-mode GUI. OnGUI runs each GUI event and
 * paints a backdrop, an optional login box with a name field and a button, the message and the
 * version. The base-class overrides only store state for the next OnGUI pass to draw. Pressing the
 * button with a usable name calls RequestConnectToServer.
 */
using System;
using UnityEngine;

public class DevLoginUnityGUI : DevLoginGUI
{
	
	// game is made for this resolution, number can be changed to use other resolution
	private static int WIDTH = 750;
	private static int HEIGHT = 640;
	/// <summary>
	/// The login box is centred horizontally and anchored above the bottom edge: 640 - 110 puts its
	/// centre line at y 530.
	/// </summary>
	private static int GUI_Y_POS = HEIGHT - 110;

	//Skin for our GUI
	public UnityEngine.GUISkin gSkin;
	public UnityEngine.Texture2D backdrop ;
	
	// input name box
	private static string DEFAULT_TEXT = "acc_name";
	private string message = string.Empty;
	private string accountNameTextField = DEFAULT_TEXT;
	private string versionName;
	private static string nextScene = "PlayerCreate";
	
	void Start()
	{
		DisableForMobileHelper.disableForMobile(this);
		UnityEngine.Screen.SetResolution(WIDTH, HEIGHT, false);
	}

	public override void Init ()
	{}

	public override void ShowLoginObjects(bool show)
	{
		// OnGUI reads this on its next pass to show or hide the box, field and button.
		loginObjectsEnabled = show;
	}

	public override void SetMessage(string message)
	{
		this.message = message;
	}

	public override void SetVersionName(string versionName) 
	{
		this.versionName = versionName;
	}


	private bool loginObjectsEnabled = true;

	void OnGUI()
	{
		if (gSkin)
		{
			GUI.skin = gSkin;
		}

		//Background image
		GUIStyle style = new GUIStyle(); 
		style.normal.background = backdrop;
		GUI.Label(new UnityEngine.Rect(0, 0, backdrop.width, backdrop.height), string.Empty, style);

		if (loginObjectsEnabled)
		{
			GUI.Box(new UnityEngine.Rect(WIDTH/2-100, GUI_Y_POS-50, 200, 100), "Login menu");
			// Input is capped at 20 characters; the result is reassigned every pass so edits
			// persist.
			accountNameTextField = GUI.TextField(new UnityEngine.Rect (WIDTH/2-70, GUI_Y_POS-20, 140, 20), accountNameTextField, 20);

			if (GUI.Button(new UnityEngine.Rect (WIDTH/2-70, GUI_Y_POS+10, 140, 40), string.Empty))
			{
				// The comparison is exact and case-sensitive: only the literal placeholder and the
				// empty string are rejected, and nothing is shown for them.
				if (accountNameTextField != DEFAULT_TEXT && accountNameTextField.Length > 0)
				{
					try
					{
						// Any exception from the connect call is swallowed, so a failed attempt
						// leaves the screen unchanged.
						RequestConnectToServer(accountNameTextField);
					}
					catch(Exception)
					{}
				}
			}
		}
		GUI.Label(new UnityEngine.Rect(WIDTH/2-100, GUI_Y_POS+60, 200, 20), message);

		// Placed at 1% of the width and 95% of the height, which is (7.5, 608) for 750x640.
		GUI.Label(new UnityEngine.Rect(WIDTH * 0.01f, HEIGHT * 0.95f, 300, 20), versionName, gSkin.GetStyle("versionStyle"));
	}
}
