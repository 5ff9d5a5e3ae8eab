using UnityEngine;
using System.Collections;

/// <summary>
/// Framed message popup with one centred text label and an optional centred row of buttons, one per
/// given string.
/// </summary>
[System.Serializable]
[ExecuteInEditMode]
public class PopupMessageGUI_01 : MonoBehaviour
{
	//* PUBLIC MEMBER VARIABLES */
	//==========================
	
	public GUISkin gSkin;
	
	// INSERT YOUR WINDOW FRAME PREFAB.
	public GameObject windowFramePrefab;
	private WindowFrameGUI windowFrame;
	
	
	// Popup window backGround: set width/height scale and offset.
	public float popupMessageWidthScale = 0.75f;
	public float popupMessageHeightScale = 0.25f;
	public float popupMessageXoffset = 0.5f; // 0.5f;
	public float popupMessageYoffset = 0.5f; // 0.5f;
	
	// The text to display within the box (if any).
	public string popupMessageText = string.Empty;
	/// <summary>
	/// Text top is moved down by this fraction of the text box height, not of the popup height.
	/// </summary>
	public float popupMessageTextYoffset = 0.3f;  // 0.3f;
	
	public float popupMessageTextWidthScale = 0.9f;
	public float popupMessageTextHeightScale = 0.3f;

	public string popupMessageTextGstyle = "txt_msg_midcenter_01";
	

	public string popupMessageButtonGstyle = "btn_confirm_01";
	public float popupMessageButtonYOffset = 0.75f;
	/// <summary>
	/// Gap between buttons as a fraction of popup width.
	/// </summary>
	public float popupMessageButtonGapOffset = 0.1f;
	
	/// <summary>
	/// Recomputed on every DrawGUI call from the array passed in.
	/// </summary>
	private int numOf_confrmBtn = 0;
	private bool is_initialized = false;
	

	public virtual void Start() {
		if (is_initialized == true) 
			return;
		windowFrame = (WindowFrameGUI)windowFramePrefab.GetComponent(typeof(WindowFrameGUI));

		is_initialized = true;
	}

	
	/// <summary>
	/// Passing null for popup_msg_buttons draws no buttons; the parameter hides the
	/// popupMessageText field.
	/// </summary>
	public virtual void DrawGUI(MainMenuMgr mgr, string popupMessageText, string[] popup_msg_buttons) 
	{
		Start();
		
		GUI.skin = gSkin;
		
		// If needs button images.
		if (popup_msg_buttons != null) {
			UnityScript.Lang.Array popup_msg_btnList = new UnityScript.Lang.Array((IEnumerable)popup_msg_buttons);
			numOf_confrmBtn = popup_msg_btnList.length;
		} else {
			numOf_confrmBtn = 0;
		}
		
		// -- For BASIC BORDERS part. --------------------------------
		// For popup window resolution convert.
		float popupWidth = Screen.width * popupMessageWidthScale;
		float popupHeight = Screen.height * popupMessageHeightScale;
		float popupXpos = Screen.width * popupMessageXoffset - (popupWidth/2);
		float popupYpos = Screen.height * popupMessageYoffset - (popupHeight/2);
		// For basic borders.
		Rect popupRect = new Rect(popupXpos, popupYpos, popupWidth, popupHeight);
		windowFrame.Draw(popupRect);
		// --------------------------------------------------------
		
		// -- For campaign Description Text part. --------------------------------
		// Display text on the box (if any), and make it centered.
		float txtWidth = popupWidth * popupMessageTextWidthScale;
		float txtHeight = popupHeight * popupMessageTextHeightScale;
		// Text box is centred horizontally in the popup.
		float Txt_Xpos = popupXpos + ( (popupWidth/2) - (txtWidth/2) );
		float Txt_Ypos = popupYpos + ( txtHeight * popupMessageTextYoffset );
		
		Rect popupMsgRect = new Rect(Txt_Xpos, Txt_Ypos, txtWidth, txtHeight);
		
		GUI.Label(popupMsgRect, popupMessageText, popupMessageTextGstyle);
		// --------------------------------------------------------
		
		// -- For confirm Button part. --------------------------------
		if (numOf_confrmBtn > 0) {
			float confButton_Width = gSkin.GetStyle(popupMessageButtonGstyle).normal.background.width;
			float confButton_Height = gSkin.GetStyle(popupMessageButtonGstyle).normal.background.height;

			// Computed but not used for placing the buttons.
			float confirmButton_XGap = (confButton_Width) + 2 * (popupMessageButtonGapOffset * popupWidth);
			
			// For the total gap between buttons. ex) 3 buttons have 2 gaps between.
			float conf_TotalGap = confButton_Width * numOf_confrmBtn;
			if (numOf_confrmBtn > 1) {
				conf_TotalGap += popupMessageButtonGapOffset * popupWidth        
							  * (numOf_confrmBtn - 1);
			}
			
			// For the first confirm button.
			float confButton_Xpos = popupXpos + (popupWidth/2);
			// Moving left by half the row width centres the row on the popup.
			confButton_Xpos -= (conf_TotalGap/2);
			float confButton_Ypos = popupYpos + popupHeight * popupMessageButtonYOffset
									- confButton_Height/2;
			
			Rect confirmButtonRect = new Rect();			
			for (int idx = 0; idx < numOf_confrmBtn; ++idx)
			{
				confirmButtonRect = new Rect(confButton_Xpos, confButton_Ypos,
									confButton_Width, confButton_Height); 									
				string buttonText = popup_msg_buttons[idx];

				if (GUI.Button(confirmButtonRect, buttonText, popupMessageButtonGstyle)) {
					;
				}				
				// For next loop.		
				confButton_Xpos += confButton_Width + (popupMessageButtonGapOffset * popupWidth);
			}
		}
		// --------------------------------------------------------
	}	
}
