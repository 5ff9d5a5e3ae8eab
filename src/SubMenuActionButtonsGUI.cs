/*
 * Draws a row of action buttons for a sub-menu window and tracks which one is on.
 * SubMenuActionButtonsGUI sizes each button from the skin's Btn_Action texture and lines the
 * buttons up inside the rectangle reported by the SubMenuWindowGUI on the same GameObject. Each
 * SubmenuActionButton then draws itself. A new click is broadcast as ActionButton_On with the
 * button index. Toggle buttons are mutually exclusive, while plain buttons only send the message.
 */
using UnityEngine;




[System.Serializable]
public class SubmenuActionButton {
	
	//	-- The name of the button
	public string buttonName;
	
	//	-- Lock Coming Soon?
	public bool isLockedComingSoon = false;
	public Texture2D lockedComingSoonImage;
	
	//	-- Toggle?
	public bool isToggle = true;
	
	//	-- Text offset position
	private float btntxt_xoffset;
	private float btntxt_yoffset;
	
	//	-- IS ON?
	private bool is_on=false;
	
	//	-- Can Take Input?
	public bool enable_input = true;
	
	
	/// <summary>
	/// A toggle that is on, or a locked button, is drawn as a plain label with no input, so a
	/// toggle can only be switched off through TurnOff. Otherwise the button takes input if input
	/// is enabled. A plain button is on only in the frame it is clicked.
	/// </summary>
	public virtual bool Toggle_DrawGUI(Rect btn_rect, GUIStyle btn_style, GUIStyle txt_style)
	{
		//	-- Draw background
		if((is_on==true && isToggle==true) || isLockedComingSoon)
		{
			GUIStyle gStyle = new GUIStyle();
			
			if(!isLockedComingSoon)
			{
				gStyle.normal.background = btn_style.onNormal.background;
			}
			else
			{
				gStyle.normal.background = btn_style.normal.background;
			}
			
			
			GUI.Label(btn_rect, "", gStyle);
		}
		else
		{
			if(enable_input)
			{
				if(isToggle)
				{
					is_on = GUI.Toggle(btn_rect, is_on, "", btn_style);
				}
				else
				{
					if(GUI.Button(btn_rect, "", btn_style))
					{
						is_on = true;
					}
					else if(!isToggle && enable_input)
					{
						is_on = false;
					}
				}
			}
			else
			{
				GUI.Label(btn_rect, "", btn_style);
			}
		}
		
		//	-- Calculate the text position
		Rect btntxt_rect = btn_rect;
			// Offsets are fractions of the button size: a 200-wide button with offset 0.1 moves
			// its text 20 pixels right.
			btntxt_rect.x += btn_rect.width * btntxt_xoffset;
			btntxt_rect.y += btn_rect.height * btntxt_yoffset;
		
		//	-- Draw the text
		GUI.Label(btntxt_rect, buttonName, txt_style);
		
		
		//	-- Draw the LOCKED COMING SOON image
		if(isLockedComingSoon && lockedComingSoonImage != null)
		{
			// Drawn after the text so the lock image covers both the button and its label.
			GUIStyle lockedComingSoonStyle = new GUIStyle();
				lockedComingSoonStyle.normal.background = lockedComingSoonImage;
				
			
			
			GUI.Label(btn_rect, "", lockedComingSoonStyle);
		}

		
		return is_on;
	}
	
	public virtual void TurnOn()
	{
		is_on = true;
	}
	
	public virtual void TurnOff()
	{
		is_on = false;
	}
	
	public virtual bool Is_On()
	{
		return is_on;
	}
	
	public virtual void Set_ButtonTextOffsetPos(float x_offset,
											float y_offset)
	{
		btntxt_xoffset = x_offset;
		btntxt_yoffset = y_offset;
	}
}




[System.Serializable]
[ExecuteInEditMode()]
public class SubMenuActionButtonsGUI : MonoBehaviour {
	
	//	-- The position of the action buttons
	public float xPos = 0.5f;
	public float yPos = 0.04f;
	
	//	-- GUISkin
	public GUISkin gSkin;
	
	//	-- The Buttons
	public float buttonWidthScale = 1;
	public float buttonHeightScale = 1;
	public float buttonGap = -0.0075f;
	
	public float buttonTextXoffset;
	public float buttonTextYoffset;
	
	public SubmenuActionButton[] actionButton;
	private int buttonListSize;
	public int currActionButtonOn_index;
	
	//	-- SubMenuWindowGUI
	private SubMenuWindowGUI sWindow;
	
	//	-- Is Initialized?
	private bool is_init;
	
	
	
	public virtual void Start ()
	{
		if(!is_init)
		{
			sWindow = GetComponent<SubMenuWindowGUI>();
			// Needs at least one button, because the first entry is read without a check.
			buttonListSize = actionButton.Length;
			
			//	-- Turn on the 1st action button for the first time
			if(actionButton[0].isToggle) actionButton[0].TurnOn();
			
			//	-- Set button text offset position
			for(int i=0; i<buttonListSize; ++i)
			{
				actionButton[i].Set_ButtonTextOffsetPos(buttonTextXoffset,
														buttonTextYoffset);
			}
			
			is_init = true;
		}
	}
	
	
	public virtual void DrawGUI ()
	{
		Start();
		
		GUI.skin = gSkin;
		
		//	-- Width & Height
		float w = gSkin.GetStyle("Btn_Action").normal.background.width * buttonWidthScale;
		float h = gSkin.GetStyle("Btn_Action").normal.background.height * buttonHeightScale;
		
		//	-- Calculate starting X position
		float xpos = sWindow.Get_bgXscreenpos() + (sWindow.Get_bgScreenWidth()*xPos);
			// Centres the first button on the fraction point: window x 10, width 800 and xPos 0.5
			// give 410, so a 150-wide button starts at 335.
			xpos-= w/2;
		
		//	-- Calculate current Y position
		float ypos = sWindow.Get_bgYscreenpos() + (sWindow.Get_bgScreenHeight()*yPos);
		
		//	-- Draw the action buttons
		int i = 0;
		
		for(i=0; i<buttonListSize; ++i)
		{
			if(actionButton[i].Toggle_DrawGUI(new Rect(xpos, ypos, w, h), "Btn_Action",
																	 "Btn_TextOnly_Center"))
			{
				//	-- The button is clicked
				if(currActionButtonOn_index!=i)
				{
					if(actionButton[i].isToggle)
						Set_CurrentActionButton_On(i);
					
					BroadcastMessage("ActionButton_On", i);
					
					// Plain buttons leave the index unchanged, so clicking one again broadcasts
					// again.
					if(actionButton[i].isToggle)
						currActionButtonOn_index = i;
				}
			}
			
			//	-- Increment xpos
			xpos+=w + (sWindow.Get_bgScreenWidth()*buttonGap);
		}
	}

	public virtual void Set_CurrentActionButton_On(int on_index)
	{
		// Turns off every other button but does not turn on the chosen one, because its own toggle
		// has already set it.
		for(int i=0; i<buttonListSize; ++i)
		{
			if(i!=on_index) actionButton[i].TurnOff();
		}
	}
	
	
	public virtual void Set_Enable_input(bool enable)
	{
		for(int i=0; i<buttonListSize; ++i)
		{
			// Buttons that are on or locked are drawn as labels, so this setting does not affect
			// them.
			actionButton[i].enable_input = enable;
		}
	}
}
