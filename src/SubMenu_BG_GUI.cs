using UnityEngine;

/// <summary>
/// Covers the screen with the background image in four strips around a cutout, then frames the
/// cutout.
/// </summary>
[System.Serializable]
[ExecuteInEditMode()]
public class SubMenu_BG_GUI : MonoBehaviour {
	
	//	-- The Background Image, except the window
	public Texture2D backgroundImage;

	//	-- The window position on the bg image
	public float cutoutWidthScale = 0.27f;
	public float cutoutHeightScale = 0.46f;
	public float cutoutXpos = 0.06f;
	public float cutoutYpos = 0.26f;
	
	
	//	-- The WindowFrame Prefab
	public GameObject windowFramePrefab;
	
	//	-- Window Frame
	private WindowFrameGUI windowFrame;


	public virtual void Start ()
	{
		windowFrame = windowFramePrefab.GetComponent<WindowFrameGUI>();
	}
	
	public virtual void DrawGUI ()
	{
		// All cutout values are fractions of the screen, e.g. 0.27 of 1920 px wide is about 518
		// px.
		float cutoutWidth = cutoutWidthScale * Screen.width;
		float cutoutHeight = cutoutHeightScale * Screen.height;
		float cutoutXpos = this.cutoutXpos * Screen.width;
		float cutoutYpos = this.cutoutYpos * Screen.height;
		Rect cutoutRect = new Rect(cutoutXpos, cutoutYpos, cutoutWidth, cutoutHeight);
		
		float w; float h; float x; float y;
		GUIStyle gStyle = new GUIStyle();
			gStyle.normal.background = backgroundImage;
		
		//	-- Upper Rect
			w=Screen.width; h=cutoutYpos; x=0; y=0;
			GUI.Label(new Rect(x,y,w,h),"",gStyle);
		//	-- Lower rect
			h = Screen.height - (cutoutYpos+cutoutHeight); y = cutoutYpos+cutoutHeight;
			GUI.Label(new Rect(x,y,w,h),"",gStyle);
		
		//	-- Left rect
			w=cutoutXpos; h=cutoutHeight; x=0; y=cutoutYpos;
			GUI.Label(new Rect(x,y,w,h),"",gStyle);
		//	-- Right rect
			w = Screen.width - (cutoutXpos+cutoutWidth); x = cutoutXpos+cutoutWidth;
			GUI.Label(new Rect(x,y,w,h),"",gStyle);
			
		//	-- Draw the window frame
		windowFrame.Draw(cutoutRect);
	}
}
