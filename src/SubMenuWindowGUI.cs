/*
 * Places a sub-menu window as fractions of the screen and draws its frame through the
 * WindowFrameGUI taken from a prefab. It also offers a close button that loads backScene. The
 * rectangle is computed in BG_Init, which Start calls, and is exposed through getters that other
 * GUI components such as the action button row use for layout.
 */
using UnityEngine;


[System.Serializable]
[ExecuteInEditMode()]
public class SubMenuWindowGUI : MonoBehaviour {
	
	//	-- The GUISkin to use
	public GUISkin gSkin;
	
	//	-- The WindowFrame Prefab
	public GameObject windowFramePrefab;
		
	//	-- The background
	public bool isBgBaseOnImageSize = false;
	public float widthScale = 0.99f;
	public float heightScale = 0.662f;
	public float xpos = 0.005f;
	public float ypos = 0.125f;
		private float bgXscreenpos;
		private float bgYscreenpos;
		private float bgScreenWidth;
		private float bgScreenHeight;
		
	
		
	//	-- Window Frame
	private WindowFrameGUI windowFrame;
		
	//	-- The close button
	public bool enableCloseButton=true;
	public bool isBtnCloseBaseOnImageSize=true;
	public float btnCloseWidthScale=1;
	public float btnCloseHeightScale=1;
	public float btnCloseXpos=0.905f;
	public float btnCloseYpos=0.055f;
	public string backScene="MainMenu";
	
	private bool isLoading = false;
	
	
	public virtual void Start ()
	{
		// The frame component is read from the referenced prefab, so windowFramePrefab must be
		// assigned and must carry a WindowFrameGUI.
		windowFrame = windowFramePrefab.GetComponent<WindowFrameGUI>();
		BG_Init();
	}
	
	public virtual void BG_Init()
	{
		// On a 1024x768 screen the defaults give x 5.12, y 96, width 1013.76 and height about
		// 508.4. These values stay as they are after a screen size change until BG_Init runs
		// again.
		bgXscreenpos = xpos * Screen.width;
		bgYscreenpos = ypos * Screen.height;
		
		if(isBgBaseOnImageSize)
		{
			bgScreenWidth = windowFrame.backgroundImage.width * widthScale;
			bgScreenHeight = windowFrame.backgroundImage.height * heightScale;
		}
		else
		{
			bgScreenWidth = Screen.width * widthScale;
			bgScreenHeight = Screen.height * heightScale;
		}
	}
	
	public virtual void DrawGUI ()
	{
		GUI.skin = gSkin;
		
		Rect rect = new Rect(bgXscreenpos, bgYscreenpos, bgScreenWidth, bgScreenHeight);
		windowFrame.Draw(rect);
		
		//	-- Close button
		if(enableCloseButton)
		{
			// The close button position is a fraction of the window, not of the screen.
			float btnCloseXscreenpos = bgXscreenpos + (btnCloseXpos*bgScreenWidth);
			float btnCloseYscreenpos = bgYscreenpos + (btnCloseYpos*bgScreenHeight);
			float btnCloseWidth;
			float btnCloseHeight;
			
			if(isBtnCloseBaseOnImageSize)
			{
				GUIStyle btnStyle = gSkin.GetStyle("Btn_SubMenuCloseStyle");
				Texture2D btnTexture = btnStyle.normal.background;
					btnCloseWidth = btnTexture.width * btnCloseWidthScale;
					btnCloseHeight = btnTexture.height * btnCloseHeightScale;
			}
			else
			{
				btnCloseWidth = Screen.width * btnCloseWidthScale;
				btnCloseHeight = Screen.height * btnCloseHeightScale;
			}
			
			if(!isLoading)
			{
				if(GUI.Button(new Rect(btnCloseXscreenpos, btnCloseYscreenpos,
									   btnCloseWidth, btnCloseHeight), "",
						  "Btn_SubMenuCloseStyle"))
				{
					// Once pressed, the button is no longer drawn, and every later draw broadcasts
					// loadingBarOn with the scene name.
					isLoading = true;
					Application.LoadLevel(backScene);
				}
			}
			else
			{
				BroadcastMessage("loadingBarOn", backScene);
			}
		}
	}
	
	
	public virtual bool Is_SMenu_Window_Loading_BackScene()
	{
		return isLoading;
	}
	
	
	public virtual float Get_bgXscreenpos()
	{
		return bgXscreenpos;
	}
	
	public virtual float Get_bgYscreenpos()
	{
		return bgYscreenpos;
	}
	
	public virtual float Get_bgScreenWidth()
	{
		return bgScreenWidth;
	}
	
	public virtual float Get_bgScreenHeight()
	{
		return bgScreenHeight;
	}
}
