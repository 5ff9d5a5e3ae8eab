/*
 * Lays out the same panel frame and close button as PopupWindowBodyGUI, but without a Get_Rect
 * accessor. Here Start returns at once after its first run, so the pixel layout is fixed from the
 * screen size and field values at that moment. Later changes to either are not picked up. DrawGUI
 * calls Start, draws the frame through the WindowFrameGUI from windowFramePrefab, then draws the
 * close button. A click on that button calls PopupWindow_Exit on the PopupWindowMenuMgr beside
 * this component.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class PopupWindowBodyGUI_02 : MonoBehaviour
{
	//* PUBLIC MEMBER VARIABLES */
	//==========================
	
	public GUISkin gSkin;

	// INSERT YOUR WINDOW FRAME PREFAB.
	public GameObject windowFramePrefab;
	private WindowFrameGUI windowFrame;
	
	// Popup window backGround: set width/height scale and offset.
	public float widthScale = 0.8f;
	public float heightScale = 0.26f;
	public float xpos = 0.10f;
	public float ypos = 0.5f;
	private float bgXscreenpos;
	private float bgYscreenpos;
	private float bgScreenWidth;
	private float bgScreenHeight;
	private Rect bgRect;
		
	// For close button.
	public float btnCloseWidthScale = 1.0f;
	public float btnCloseHeightScale = 1.0f;
	public float btnCloseXpos = 0.905f; // relative to bg
	public float btnCloseYpos = -0.35f; // relative to bg
	private float btnCloseXscreenpos;
	private float btnCloseYscreenpos;
	private float btnCloseScreenWidth;
	private float btnCloseScreenHeight;
	
	
	private PopupWindowMenuMgr mgr;
	//* END OF VARIABLES */
	
	private bool is_initialized = false;
	
	public virtual void Start()
	{
		if (is_initialized == true) 
			return;
			
		mgr = (PopupWindowMenuMgr)GetComponent(typeof(PopupWindowMenuMgr));
		windowFrame = (WindowFrameGUI)windowFramePrefab.GetComponent(typeof(WindowFrameGUI));
		
		// For background
		bgXscreenpos = xpos * Screen.width;
		bgYscreenpos = ypos * Screen.height;
		bgScreenWidth = Screen.width * widthScale; 
		bgScreenHeight = Screen.height * heightScale;
		bgRect = new Rect(bgXscreenpos, bgYscreenpos, bgScreenWidth, bgScreenHeight);
		// For close button
		btnCloseXscreenpos = bgXscreenpos + btnCloseXpos * bgScreenWidth;
		btnCloseYscreenpos = bgYscreenpos + btnCloseYpos * bgScreenHeight;
		// The button size is the style's background texture size times the scale fields, so the
		// Btn_SubMenuCloseStyle style in gSkin must have a normal background.
		GUIStyle btn_CloseStyle = gSkin.GetStyle("Btn_SubMenuCloseStyle");
		btnCloseScreenWidth = btn_CloseStyle.normal.background.width
							* btnCloseWidthScale;
		btnCloseScreenHeight = btn_CloseStyle.normal.background.height
							 * btnCloseHeightScale;

		bgRect = new Rect(bgXscreenpos, bgYscreenpos, bgScreenWidth, bgScreenHeight);

		is_initialized = true;
	}
	
	public virtual void DrawGUI() 
	{
		Start();
		
		GUI.skin = gSkin;
		
		// -- For BASIC BORDERS/BACKGROUNDS. -------------------------
		windowFrame.Draw(bgRect);
		//--------------------------------------------------------

        // -- For ally equip window close button. --------------------------------
		if (GUI.Button(new Rect(btnCloseXscreenpos, btnCloseYscreenpos, btnCloseScreenWidth, btnCloseScreenHeight),
						string.Empty, "Btn_SubMenuCloseStyle")) {
			mgr.PopupWindow_Exit();
		}
        // --------------------------------------------------------
	}
}
