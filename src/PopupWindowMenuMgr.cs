/*
 * Draws a popup made of a character image, a background window, a row of action buttons, a title
 * and text paragraphs. Everything except the image size is placed as a fraction of the rectangle
 * that popupWindow reports. Button clicks and exit requests go to a MainMenuMgr, which must be set
 * through Set_ParentMgr first. DrawGUI reruns Start on every call, so button text offsets and the
 * paragraph count follow inspector edits each frame. While a tutorial button id is set, only that
 * button reaches the parent and exit requests are dropped.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode()]
public class PopupWindowMenuMgr : MonoBehaviour {
	
	//	-- The image of the character to display
	public Texture2D charImage;
	public float charImageWidthScale = 1;
	public float charImageHeightScale = 1;
	public float charImageXpos = 0f;
	public float charImageYpos = 0f;
		private float charImage_screenWidth = 1;
		private float charImage_screenHeight = 1;
		private float charImage_screenXpos = 0;
		private float charImage_screenYpos = -1.19f;
	
	//	-- The background Window object
	public PopupWindowBodyGUI popupWindow;
		private Rect bgRect;
	
	//	-- The GUISkin to use
	public GUISkin gSkin;
	
	//	-- The action buttons
	public PopupWinMenuActionButton[] actionButton;
	public float actionButtonXpos = 0.45f;
	public float actionButtonYpos = -0.38f;
	public float actionButtonGap = -0.015f;
	public float actionButtonTextXoffset;
	public float actionButtonTextYoffset;
	public string actionButtonTextStyle = "Btn_TextOnly_Center";
		private int buttonListSize;
		private int currActionButtonOn_index;
		private float btn_action_screenWidth;
		private float btn_action_screenHeight;
		private float btn_action_screenXpos;
		private float btn_action_screenYpos;
		
	
	//	-- The text
	public string txtTitle = "";
	public float txtTitle_xPos = 0.075f;
	public float txtTitle_yPos = 0.12f;
	public float txtTitle_width = 1;
	public float txtTitle_height = 1;
	public PopupWinMenuTextParagraph[] txtParagraph;
		private int txtBodyLength;
		
	//	-- Parent Mgr
	private MainMenuMgr parentMgr;
	
	//	-- Initialized?
	private bool is_initialized = false;
	
	//	-- For TUTORIAL button
	private int tutorialButtonId = -1;
	
	//	-- Debug OnGUI?
	public bool debugOnGUI = false;

		
	/// <summary>
	/// Caches the window rectangle, gives every action button the shared text offset, and records
	/// the paragraph count that DrawGUI loops over.
	/// </summary>
	public virtual void Start ()
	{
		bgRect = popupWindow.Get_Rect();
		
		//	-- Action button: set text offset
		buttonListSize = actionButton.Length;
		for(int b=0; b<buttonListSize; ++b)
		{
			actionButton[b].Set_ButtonTextOffsetPos(actionButtonTextXoffset,
													actionButtonTextYoffset);
		}
		
		//	-- Txt body length
		txtBodyLength = txtParagraph.Length;
		
		is_initialized = true;
	}

	public virtual void Set_ParentMgr(MainMenuMgr parentMgr)
	{
		this.parentMgr = parentMgr;
	}
	
	/// <summary>
	/// -1 means no tutorial, so every action button reaches the parent and exits pass through. Any
	/// other value lets only the button at that index through.
	/// </summary>
	public virtual void SetTutorialButtonId(int buttonId)
	{
		tutorialButtonId = buttonId;
	}
	
	public virtual void DrawGUI ()
	{
		Start();
		
		// Set before any drawing so the style names passed as strings below are looked up in
		// gSkin.
		GUI.skin = gSkin;
		
		GUIStyle tempStyle;
		
//	-- Background window
		bgRect = popupWindow.Get_Rect();
		
//	-- Character image
		tempStyle = new GUIStyle();
		tempStyle.normal.background = charImage;
		charImage_screenWidth = charImage.width * charImageWidthScale;
		charImage_screenHeight = charImage.height * charImageHeightScale;
		// The image size is in texture pixels times the scale, but its position is a fraction of
		// the window: window x 100, width 400 and charImageXpos 0.25 give x 200.
		charImage_screenXpos = bgRect.x + (bgRect.width*charImageXpos);
		charImage_screenYpos = bgRect.y + (bgRect.height*charImageYpos);
		GUI.Label(new Rect(charImage_screenXpos, charImage_screenYpos,
						    charImage_screenWidth, charImage_screenHeight),
				  "", tempStyle);
		
		// Drawn after the character image so the window is painted over it.
		popupWindow.DrawGUI();
		
		
//	-- Action buttons
		btn_action_screenWidth = gSkin.GetStyle("Btn_Action").normal.background.width;
		btn_action_screenHeight = gSkin.GetStyle("Btn_Action").normal.background.height;
		btn_action_screenXpos = bgRect.x + (bgRect.width*actionButtonXpos);
			// Centres the first button on the fraction point: window x 100, width 400 and fraction
			// 0.45 give 280, so a 120-pixel button starts at 220.
			btn_action_screenXpos-= btn_action_screenWidth/2;
		btn_action_screenYpos = bgRect.y + (bgRect.height*actionButtonYpos);
		
		int b=0;
		
		for(b=0; b<buttonListSize; ++b)
		{
			if(actionButton[b].DrawGUI(new Rect(btn_action_screenXpos, btn_action_screenYpos,
											btn_action_screenWidth, btn_action_screenHeight),
										"Btn_Action", actionButtonTextStyle))
			{
				// A clicked button is forwarded with its index. While a tutorial id is set, the
				// other buttons are still drawn but their clicks are ignored.
				if(tutorialButtonId==-1 || tutorialButtonId==b)
					parentMgr.PopupWindow_ActionBtn_Callback(b);
			}
			
			// Each step is the button width plus a fraction of the window width. With the default
			// gap of -0.015 and a 400-wide window the step is 120 - 6 = 114, so neighbouring
			// buttons overlap by 6 pixels.
			btn_action_screenXpos+=btn_action_screenWidth + (bgRect.width*actionButtonGap);
		}
		

//	-- Text
		//	-- TITLE
		float t_xPos, t_yPos, t_width, t_height;
		Rect rect;
		
		t_xPos = bgRect.x + (bgRect.width * txtTitle_xPos);
		t_yPos = bgRect.y + (bgRect.height * txtTitle_yPos);
		t_width = bgRect.width * txtTitle_width;
		t_height = bgRect.height * txtTitle_height;
		rect = new Rect(t_xPos, t_yPos, t_width, t_height);
		// The title box is sized as fractions of the window, so the defaults of 1 make it as large
		// as the window.
		GUI.Label(rect, txtTitle, "PopWindow_Header_01");
		
		//	-- BODIES
		for(b=0; b<txtBodyLength; ++b)
		{
			t_xPos = bgRect.x + (bgRect.width * txtParagraph[b].txtBody_xPos);
			t_yPos = bgRect.y + (bgRect.height * txtParagraph[b].txtBody_yPos) + txtParagraph[b].txtBody_height;
			t_width = bgRect.width * txtParagraph[b].txtBody_width;
			t_height = bgRect.height * txtParagraph[b].txtBody_height;
			rect = new Rect(t_xPos, t_yPos, t_width, t_height);
			GUI.Label(rect, txtParagraph[b].txtBody, "PopWindow_TxtBody_01");
		}
	}
	
	
	public virtual void PopupWindow_Exit()
	{
		// During a tutorial the exit request is dropped and the popup stays open.
		if(tutorialButtonId==-1)
			parentMgr.PopupWindow_Exit();
	}
	
	
	public virtual void OnGUI()
	{
		if(debugOnGUI)
		{
		}
	}
}
