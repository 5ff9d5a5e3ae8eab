/*
 * Draws a bottom bar with Unity's immediate-mode GUI each time DrawGUI runs: a background
 * stretched across the full screen width, one fixed ally button, a row of ally-list buttons, and
 * four page navigation buttons. Every position comes from the screen size, the bar thickness, and
 * the pixel size of each skin style's normal background texture. Each named skin style must
 * therefore exist in gSkin and have a background. DrawGUI keeps no state between calls and must be
 * called during an OnGUI pass.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class BottomMenuGUI : MonoBehaviour{

	//* PUBLIC MEMBER VARIABLES */
	//===============================
	public GUISkin gSkin;
	public Texture2D backgroundImage;
	/// <summary>
	/// When true, the bar's height on screen is backgroundImage.height * thicknessScale; otherwise
	/// it is backgroundImage.width * thicknessScale. For example, a 1024x128 image at scale 1 gives
	/// a 128-pixel bar.
	/// </summary>
	public bool isThicknessScaleBaseOnImage = true;
	public float thicknessScale = 1;
	public string allyButtonGuiStyle = "Btn_Ally";
	/// <summary>
	/// This is a fraction of the bar thickness, measured down from the bar's top edge, where the
	/// centre of every ally button sits. The fixed button and the list buttons share this one row.
	/// </summary>
	public float allyButtonYpos = 0.61f; // For normal resolution (4:3)	
	
	/// <summary>
	/// These are fractions of Screen.width: the fixed button's centre, the first list button's
	/// centre, and the extra gap added between neighbouring list buttons on top of one button
	/// width.
	/// </summary>
	public float addAllyButtonXpos = 0.105f; // For normal resolution (4:3)	
	public float allyListButtonXpos = 0.28f; // For normal resolution (4:3)	   
	public float allyListButtonGap = 0.01f; // For normal resolution (4:3)	  
	/// <summary>
	/// This is the number of list buttons drawn in the row.
	/// </summary>
	private int max_allyList_button = 6;
	
	// For Ally button information 
	public string allyButtonTextGuiStyle = "Txt_CenterAlign_Ally";
	/// <summary>
	/// The label box size is given as fractions of the ally button's texture size, so an 80x100
	/// button gets an 80x10 box.
	/// </summary>
	public float allyButtonTextWidth = 1;
	public float allyButtonTextHeight = 0.1f; 
	
	/// <summary>
	/// The name and action label centres are given as fractions of the button's width and height,
	/// measured from its top-left corner.
	/// </summary>
	public float allyButtonTextNameXpos = 0.5f; 
	public float allyButtonTextNameYpos = 0.15f; 
		
	public float allyButtonTextActionXpos = 0.5f;
	public float allyButtonTextActionYpos = 0.82f; 	
	
	// For "Editor Status" texts that SHOULD BE added to each ALLY Box. 		
	public string addAllyButtonNameText = "Recruit";
	/// <summary>
	/// Both captions are drawn on the fixed button and on every list button alike.
	/// </summary>
	public string addAllyButtonActionText = "Add Ally";
	
	// ------------------------------------------------------------------	
	// For allyList pages navigation buttons
	public string prevButtonGuiStyle = "Btn_Prev";
	public string nextButtonGuiStyle = "Btn_Next";
	public string begButtonGuiStyle = "Btn_Beg";
	public string endButtonGuiStyle = "Btn_End";
	/// <summary>
	/// Prev and Beg share the left centre, and Next and End share the right centre. The two Y
	/// values are fractions of bar thickness that put Prev/Next on one row and Beg/End on another.
	/// </summary>
	public float prevBegButtonXpos = 0.195f;
	public float nextEndButtonXpos = 0.91f;
	public float prevNextButtonYpos = 0.5f; // For normal resolution.
	public float begEndButtonYpos = 0.675f; // For normal resolution.
	//***************************
	//* END OF VARIABLES */
	
	public virtual void DrawGUI()
	{
		// Setting the skin first makes the plain string style names in the later GUI calls resolve
		// against gSkin.
		GUI.skin = gSkin;
		
		// -- BG menu template. --------------------------------
		GUIStyle bottom_image_template = new GUIStyle();
		bottom_image_template.normal.background = backgroundImage;		
		float barThickness = 0;
		if (isThicknessScaleBaseOnImage == true)
			barThickness = backgroundImage.height * thicknessScale;
		else
			barThickness = backgroundImage.width * thicknessScale;
		//-----------------------------------------------------
		
		float sScreenY = (float)Screen.height - barThickness;
		// Menu BG image.
		GUI.Label(new Rect(0, sScreenY, Screen.width, barThickness),  string.Empty, bottom_image_template);
		
		// For 'addAlly' text button.
		float allyButton_width = gSkin.GetStyle(allyButtonGuiStyle).normal.background.width;
		float allyButton_height = gSkin.GetStyle(allyButtonGuiStyle).normal.background.height;
		float addAllyButton_Xpos = Screen.width * addAllyButtonXpos - (allyButton_width/2);
		// Each button is centred on its configured point. For a 1024x768 screen with a 128-pixel
		// bar (top at 640) and an 80x100 button, this gives x = 107.52 - 40 = 67.52 and y = 640 +
		// 78.08 - 50 = 668.08.
		float addAllyButton_Ypos = sScreenY + (barThickness * allyButtonYpos) - (allyButton_height/2);
		float allyButtonTxt_width = allyButton_width * allyButtonTextWidth;
		float allyButtonTxt_height = allyButton_height * allyButtonTextHeight;
		
		// Display 'addAlly' text button. (at fixed position)
		if (GUI.Button(new Rect(addAllyButton_Xpos, addAllyButton_Ypos, allyButton_width, allyButton_height), string.Empty, allyButtonGuiStyle)) {
			;
		}
		
		// Subtracting half the label box from a point inside the button centres the label on that
		// point. With the defaults, the name box sits at the button's x and 10 pixels below its
		// top.
		float addAllyButtonTxt_Xpos = addAllyButton_Xpos 
									+ (allyButton_width * allyButtonTextNameXpos) - (allyButtonTxt_width/2);
		float addAllyButtonTxt_Ypos = addAllyButton_Ypos
									+ (allyButton_height * allyButtonTextNameYpos) - (allyButtonTxt_height/2);
		GUI.Label(new Rect(addAllyButtonTxt_Xpos, addAllyButtonTxt_Ypos, allyButtonTxt_width, allyButtonTxt_height), 
						addAllyButtonNameText, allyButtonTextGuiStyle);
		
		float addAllyButtonAct_Xpos = addAllyButton_Xpos
									+ (allyButton_width * allyButtonTextActionXpos) - (allyButtonTxt_width/2);
		float addAllyButtonAct_Ypos = addAllyButton_Ypos
                                    + (allyButton_height * allyButtonTextActionYpos) - (allyButtonTxt_height/2);		
		GUI.Label(new Rect(addAllyButtonAct_Xpos, addAllyButtonAct_Ypos, allyButtonTxt_width, allyButtonTxt_height), 
						addAllyButtonActionText, allyButtonTextGuiStyle);
		
		// Display up to max 'allyList' buttons while looping.
		addAllyButton_Xpos = Screen.width * allyListButtonXpos - (allyButton_width/2);
		// addAllyButton_Xpos is reused as the running x for the list buttons. In the example
		// above, the first starts at 246.72 and each later one moves right by 10.24 + 80 = 90.24,
		// so the sixth starts at 697.92.
		for (int i = 0; i < max_allyList_button; ++i)
		{
			// Skipping the step on the first pass keeps button 0 at the start position.
			if (i > 0) {
				addAllyButton_Xpos += (Screen.width * allyListButtonGap) + allyButton_width;	
			}
			// Only the labels' x values are recomputed here. Their y values from the fixed button
			// still apply because every ally button shares one row.
			addAllyButtonTxt_Xpos = addAllyButton_Xpos 
									+ (allyButton_width * allyButtonTextNameXpos) - (allyButtonTxt_width/2);
			addAllyButtonAct_Xpos = addAllyButton_Xpos
									+ (allyButton_width * allyButtonTextActionXpos) - (allyButtonTxt_width/2);
			
			if (GUI.Button(new Rect(addAllyButton_Xpos, addAllyButton_Ypos, allyButton_width, allyButton_height), string.Empty, allyButtonGuiStyle)) {
				;
			}
			
			GUI.Label(new Rect(addAllyButtonTxt_Xpos, addAllyButtonTxt_Ypos, allyButtonTxt_width, allyButtonTxt_height), 
							addAllyButtonNameText, allyButtonTextGuiStyle);
			GUI.Label(new Rect(addAllyButtonAct_Xpos, addAllyButtonAct_Ypos, allyButtonTxt_width, allyButtonTxt_height), 
							addAllyButtonActionText, allyButtonTextGuiStyle);			
		}
		
		// Page navigation browse buttons.
		float prevButton_width = gSkin.GetStyle(prevButtonGuiStyle).normal.background.width;
		// Next is drawn with Prev's size and End with Beg's size, so the textures of the Next and
		// End styles do not affect the layout.
		float prevButton_height = gSkin.GetStyle(prevButtonGuiStyle).normal.background.height;
		float begButton_width = gSkin.GetStyle(begButtonGuiStyle).normal.background.width;
		float begButton_height = gSkin.GetStyle(begButtonGuiStyle).normal.background.height;
		
		float prevButton_Xpos = Screen.width * prevBegButtonXpos - (prevButton_width/2);
		float begButton_Xpos = Screen.width * prevBegButtonXpos - (begButton_width/2);
		float nextButton_Xpos = Screen.width * nextEndButtonXpos - (prevButton_width/2);
		float endButton_Xpos = Screen.width * nextEndButtonXpos - (begButton_width/2);
		
		// The button rows are placed within the bar the same way as the ally row, centred
		// vertically on their fraction of the bar thickness.
		float prev_next_buttonYpos = sScreenY + (barThickness * prevNextButtonYpos) - (prevButton_height/2);
		float beg_end_buttonYpos = sScreenY + (barThickness * begEndButtonYpos) - (begButton_height/2);
		
		// For 'Prev', 'Next' button.
		if (GUI.Button(new Rect(prevButton_Xpos, prev_next_buttonYpos, prevButton_width, prevButton_height), string.Empty, prevButtonGuiStyle)) {
			;
		}
		if (GUI.Button(new Rect(nextButton_Xpos, prev_next_buttonYpos, prevButton_width, prevButton_height), string.Empty, nextButtonGuiStyle)) {
			;
		}
		
		// For 'Beg', 'End' button.
		if (GUI.Button(new Rect(begButton_Xpos, beg_end_buttonYpos, begButton_width, begButton_height), string.Empty, begButtonGuiStyle)) {
			;
		}		
		if (GUI.Button(new Rect(endButton_Xpos, beg_end_buttonYpos, begButton_width, begButton_height), string.Empty, endButtonGuiStyle)) {
			;
		}
		
	}
}
