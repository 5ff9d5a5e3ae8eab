/*
 * Holds two serializable data classes for popup menus: an action button that draws itself and
 * reports a click, and a text paragraph's content with its placement fractions.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class PopupWinMenuActionButton{
	
	public string buttonName;
	private float btntxt_xoffset;
	private float btntxt_yoffset;
	
	public bool isLockedComingSoon = false;
	public Texture2D lockedComingSoonImage;
	
	/// <summary>
	/// Returns true only when an unlocked button is clicked in this GUI pass. A locked button is
	/// drawn as a 95x45 label of lockedComingSoonImage, which cannot be pressed, and its caption
	/// moves 9 pixels lower. Caption offsets are fractions of the button rect set by
	/// Set_ButtonTextOffsetPos, and they are zero until it is called.
	/// </summary>
	public virtual bool DrawGUI(Rect btn_rect, GUIStyle btn_style, GUIStyle txt_style)
	{
		bool isPressButton = false;
		
		GUIStyle lockedbtn_style = btn_style;
		if (isLockedComingSoon == false) { 
			if (GUI.Button(btn_rect, string.Empty, btn_style)) {
				isPressButton = true;
			}
		} else{
			lockedbtn_style = new GUIStyle();
			lockedbtn_style.normal.background = lockedComingSoonImage;
			btn_rect.width = 95;
			btn_rect.height = 45;
			GUI.Label(btn_rect, string.Empty, lockedbtn_style);
		}
		
		Rect btn_txt_rect = btn_rect;
		btn_txt_rect.x += (btn_rect.width * btntxt_xoffset);
		btn_txt_rect.y += (btn_rect.height * btntxt_yoffset);
		if (isLockedComingSoon == true) {
			btn_txt_rect.y += (9);
		}
		GUI.Label(btn_txt_rect, this.buttonName, txt_style);
		
		return isPressButton;
	}
	
	public virtual void Set_ButtonTextOffsetPos(float x_offset, float y_offset)
	{
		btntxt_xoffset = x_offset;
		btntxt_yoffset = y_offset;
	}
}

[System.Serializable]
public class PopupWinMenuTextParagraph{

	public string txtBody;
	public float txtBody_xPos = 0.075f; 
	public float txtBody_yPos = 0.12f; 
	public float txtBody_width = 1.0f; 
	public float txtBody_height = 0.2f; 
}
