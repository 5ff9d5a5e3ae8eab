/*
 * Draws a popup panel frame and a close button; clicking the button calls PopupWindow_Exit on the
 * PopupWindowMenuMgr on the same GameObject. Start turns the fractional fields into screen pixels
 * and stores bgRect and the close-button rect values. DrawGUI and Get_Rect both call Start first,
 * and Start has no early return, so every call recomputes the layout from the current screen size
 * and field values. The frame itself is drawn by the WindowFrameGUI component taken from
 * windowFramePrefab.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class PopupWindowBodyGUI : MonoBehaviour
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
	/// <summary>
	/// xpos and ypos place the panel's top-left corner, not its centre, as fractions of the screen.
	/// </summary>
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
	/// <summary>
	/// The close button's corner is given as fractions of the panel size, measured from the panel's
	/// top-left. The negative y lifts it above the top edge; on a 200-pixel-tall panel it sits 70
	/// pixels higher.
	/// </summary>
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
		mgr = (PopupWindowMenuMgr)GetComponent(typeof(PopupWindowMenuMgr));
		windowFrame = (WindowFrameGUI)windowFramePrefab.GetComponent(typeof(WindowFrameGUI));
		
		// For background
		bgXscreenpos = xpos * Screen.width;
		bgYscreenpos = ypos * Screen.height;
		bgScreenWidth = Screen.width * widthScale; 
		bgScreenHeight = Screen.height * heightScale;
		// For close button
		btnCloseXscreenpos = bgXscreenpos + btnCloseXpos * bgScreenWidth;
		btnCloseYscreenpos = bgYscreenpos + btnCloseYpos * bgScreenHeight;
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

    /// <summary>
    /// Because this calls Start, the returned rect is valid even before the first DrawGUI.
    /// </summary>
    public virtual Rect Get_Rect()
    {
        Start();
        return bgRect;
    }

}
