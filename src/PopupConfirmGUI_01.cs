using UnityEngine;

/// <summary>
/// Draws an empty framed box, sized and centred from screen fractions; no text or buttons.
/// </summary>
[System.Serializable]
[ExecuteInEditMode]
public class PopupConfirmGUI_01 : MonoBehaviour
{
	//* PUBLIC MEMBER VARIABLES */
	//==========================
	
	public GUISkin gSkin;
	
	// INSERT YOUR WINDOW FRAME PREFAB.
	public GameObject windowFramePrefab;
	/// <summary>
	/// Taken from windowFramePrefab on the first Start or DrawGUI call, whichever runs first.
	/// </summary>
	private WindowFrameGUI windowFrame;
	
	// Popup window backGround: set width/height scale and offset.
	public float popupWidthScale = 0.75f;
	public float popupHeightScale = 0.3f;
	/// <summary>
	/// Offsets place the popup's centre; 0.5 and 0.5 centre it on screen.
	/// </summary>
	public float xOffset = 0.5f; // 0.5f;
	public float yOffset = 0.5f; // 0.5f;
	
	private bool is_initialized = false;
	
	public virtual void Start() {
		if (is_initialized == true) 
			return;
		windowFrame = (WindowFrameGUI)windowFramePrefab.GetComponent(typeof(WindowFrameGUI));
		
		is_initialized = true;
	}
	public virtual void DrawGUI(object mgr) 
	{
		// Calling Start here lets drawing work even when Unity has not yet run Start; the flag
		// makes repeated calls cheap.
		Start();
		
		// -- For popup window resolution convert. --------------------------------
		float popupWidth = Screen.width * popupWidthScale;
		float popupHeight = Screen.height * popupHeightScale;
		// Centre-anchored: with 1024 wide and scale 0.75, width is 768 and x is 512 - 384 = 128.
		float popupXpos = Screen.width * xOffset - (popupWidth/2);
		float popupYpos = Screen.height * yOffset - (popupHeight/2);
		// For basic borders.
		Rect popupRect = new Rect(popupXpos, popupYpos, popupWidth, popupHeight);
		windowFrame.Draw(popupRect);
	}
}
