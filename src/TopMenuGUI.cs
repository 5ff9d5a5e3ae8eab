/*
 * Draws the top bar on each GUI pass: a background strip, a frame image, player stats, an
 * experience bar with a star, and the row of buttons listed in topbarButtonsList. Vertical layout
 * follows the frame height, which comes from frameImage. Text positions and widths are fractions
 * of the screen width. The displayed values live in the public temp fields, which the Update
 * methods overwrite and the next OnGUI shows.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode()]
public class TopMenuGUI : MonoBehaviour {
	
	//	-- TOP MENU FRAME
	public Texture2D frameImage;
	
	
	
	//	-- Background Image
	public bool isThicknessScaleBaseOnImage = true;
	public float thicknessScale = 1;
	public Texture2D backgroundImage;
	public float backgroundYOffset = 0.44f;
	
	
	//	-- Top bar GUI Skin
	public GUISkin topbarGUISkin;
	public float musicSfxFromRightOffset = 0.04f;
	public float musicSfxFromYOffset = 0.011f;
	private bool toggle_sfx;		//	-- temporary
	private bool toggle_music;	//	-- temporary
	
	
	//	-- The TopbarButtons
	public TopbarButtons topbarButtonsList;
	
	//	-- The temporary data
	public string tempPlayerName = "Guest";
	public string tempPlayerLevel = "1";
	public string tempPlayerClass = "Warrior";
	public string tempPlayerActionPoints = "20";
	public string tempPlayerGold = "100";
	public int tempPlayerExp = 100;
	public string tempPlayerBattlePoints = "1337";
	
	//	-- Temporary text position
	public float textPlayerHeight = 0.15f;
	public float textPlayerYposOffset = 0.6f;
	
		//	-- PLAYER NAME
	public float textPlayerNameWidth = 0.1f;
	public float textPlayerNameXposOffset = 0.04f;
	
		//	-- PLAYER LEVEL
	public float textPlayerLevelWidth = 0.015f;
	public float textPlayerLevelXposOffset = 0.269f;
	
		//	-- PLAYER CLASS
	public float textPlayerClassWidth = 0.1f;
	public float textPlayerClassXposOffset = 0.48f;

		//	-- PLAYER ACTION POINT
	public float textPlayerActionPointsWidth = 0.05f;
	public float textPlayerActionPointsXposOffset = 0.727f;
	
		//	-- PLAYER GOLD
	public float textPlayerGoldWidth = 0.1f;
	public float textPlayerGoldXposOffset = 0.855f;
	
		//	-- PLAYER BATTLE POINT
	public float textPlayerBattlePointsWidth = 0.05f;
	public float textPlayerBattlePointsXposOffset = 0.2f;
	
		//	-- PLAYER EXP
	public float textPlayerExpWidth = 0.7f;
	public float textPlayerExpXposOffset = 0.1f;
	public Texture2D expBarTexture;
	public float expBarXPos = 0;
	public float expBarYPos = 0;
	public float expBarHeight = 0;
	public float expBarWidth = 0;
	public Texture2D starTexture;
	public Vector2 starPosition = Vector2.zero;
	/// <summary>
	/// GUI.depth 2 draws this bar behind any OnGUI scripts that use a lower depth.
	/// </summary>
	public virtual void OnGUI ()
	{
		GUI.depth = 2;
		
		//	-- Top menu frame
		float menuFrame_height;
		GUIStyle menuFrame_gStyle = new GUIStyle();
			menuFrame_gStyle.normal.background = frameImage;
		
		// With the flag off, the frame thickness is taken from the image width instead of its
		// height.
		if(isThicknessScaleBaseOnImage)
			menuFrame_height = frameImage.height * thicknessScale;
		else
			menuFrame_height = frameImage.width * thicknessScale;
		
		//	-- Background
		GUIStyle bg_gStyle = new GUIStyle();
		bg_gStyle.normal.background = backgroundImage;
		// The background strip starts at this fraction of the frame height, so a 100-pixel frame
		// with the default 0.44 starts it at y 44. The buttons below are aligned to this same
		// line.
		float bg_offsetY = menuFrame_height*backgroundYOffset;
		
		
		//	-- SFX & Music
		float sfx_width = topbarGUISkin.GetStyle("SFX").normal.background.width;
		float sfx_height = topbarGUISkin.GetStyle("SFX").normal.background.height;
		float music_width = topbarGUISkin.GetStyle("Music").normal.background.width;
		float music_height = topbarGUISkin.GetStyle("Music").normal.background.height;
		
		float sfx_posX = Screen.width - (sfx_width+music_width + (Screen.width*musicSfxFromRightOffset));
		float sfx_posY = bg_offsetY - sfx_height - (Screen.height*musicSfxFromYOffset);
		float music_posX = Screen.width - (music_width + (Screen.width*musicSfxFromRightOffset));
		float music_posY = bg_offsetY - music_height - (Screen.height*musicSfxFromYOffset);
		
		
//	-- DRAW!!	-- 
		//	-- Background image
		GUI.Label(new Rect(0, bg_offsetY, Screen.width, backgroundImage.height),
				  "", bg_gStyle);
		
		//	-- Frame
		GUI.Label(new Rect(0,0, Screen.width, menuFrame_height), "", menuFrame_gStyle);
		
		
		//	-- Player info
		GUI.skin = topbarGUISkin;
		
		// Text height and Y are fractions of the frame height: with a 100-pixel frame and the
		// defaults, each line is 15 pixels tall at y 60.
		float text_height = menuFrame_height*textPlayerHeight;
		float text_posY = menuFrame_height*textPlayerYposOffset;
		float text_width;
		float text_posX;
		
		//	-- NAME
		text_width = Screen.width*textPlayerNameWidth;
		// On a 1024-wide screen the name sits at x 40.96 and is 102.4 pixels wide.
		text_posX = Screen.width*textPlayerNameXposOffset;
		GUI.Label(new Rect(text_posX, text_posY, text_width, text_height),
					   tempPlayerName, "TextField_Name");
		//	-- LEVEL
		text_width = Screen.width*textPlayerLevelWidth;
		text_posX = Screen.width*textPlayerLevelXposOffset;
		GUI.Label(new Rect(text_posX, text_posY, text_width, text_height),
					   tempPlayerLevel, "TextField_Level");
		//	-- CLASS
		text_width = Screen.width*textPlayerClassWidth;
		text_posX = Screen.width*textPlayerClassXposOffset;
		GUI.Label(new Rect(text_posX, text_posY, text_width, text_height),
					   tempPlayerClass, "TextField_ClassName");
		//	-- AP
		text_width = Screen.width*textPlayerActionPointsWidth;
		text_posX = Screen.width*textPlayerActionPointsXposOffset;
		GUI.Label(new Rect(text_posX, text_posY, text_width, text_height),
					   tempPlayerActionPoints, "TextField_AlignRight");
		//	-- GOLD
		text_width = Screen.width*textPlayerGoldWidth;
		text_posX = Screen.width*textPlayerGoldXposOffset;
		GUI.Label(new Rect(text_posX, text_posY, text_width, text_height),
					   tempPlayerGold, "TextField_AlignRight");
		//	-- EXP BAR
	    GUI.DrawTexture(new Rect(expBarXPos, expBarYPos,  tempPlayerExp*expBarWidth/100, expBarHeight),expBarTexture);
		// Like the experience bar drawn just above, the star uses raw pixel coordinates, not
		// screen fractions. The bar's width is tempPlayerExp percent of expBarWidth, so 50 with
		// 200 gives 100 pixels, and values above 100 widen it past expBarWidth.
		GUI.DrawTexture(new Rect(starPosition.x, starPosition.y, starTexture.width, starTexture.height),starTexture);
		//	-- Tempexp
		text_width = Screen.width*textPlayerExpWidth;
		// This label shows the same experience number followed by a percent sign.
		text_posX = Screen.width*textPlayerExpXposOffset;
		GUI.Label(new Rect(text_posX, text_posY, text_width, text_height),
					   tempPlayerExp+"%", "TextField_Exp");
		//	-- BP
		text_width = Screen.width*textPlayerBattlePointsWidth;
		text_posX = Screen.width*textPlayerBattlePointsXposOffset;
		GUI.Label(new Rect(text_posX, text_posY, text_width, text_height),
					   tempPlayerBattlePoints, "TextField_AlignRight");
		
		
		
		//	-- Top menu buttons
		int b=0;
		
		// Buttons start at a fraction of the screen width and are laid out left to right.
		float xPos = Screen.width*topbarButtonsList.startingXpositionOffset;
		float yPos = 0;
		float btn_width;
		float btn_height;
		
		for(b=0; b<topbarButtonsList.Get_Length(); ++b)
		{
			// Each size comes from the background texture of the style named by the entry, looked
			// up in topbarGUISkin.
			btn_width = topbarGUISkin.GetStyle(topbarButtonsList.topbar_btn[b].buttonGUIStyle).
							normal.background.width;
			btn_height = topbarGUISkin.GetStyle(topbarButtonsList.topbar_btn[b].buttonGUIStyle).
							normal.background.height;
			// Each button's bottom edge sits YpositionOffset of the screen height above the
			// background line. With the line at 44, a 30-pixel button, a 768-high screen and the
			// default 0.011, y is 5.552.
			yPos = bg_offsetY - topbarGUISkin.GetStyle(topbarButtonsList.topbar_btn[b].buttonGUIStyle).
								normal.background.height - (topbarButtonsList.YpositionOffset * Screen.height);
			
			if(GUI.Button(new Rect(xPos, yPos, btn_width, btn_height), 
							   topbarButtonsList.topbar_btn[b].buttonText,
							   topbarButtonsList.topbar_btn[b].buttonGUIStyle))
			{
				
			}
			
			// The step is the style's texture width plus gap times the screen width, so buttons of
			// different sizes still line up.
			xPos+= topbarGUISkin.GetStyle(topbarButtonsList.topbar_btn[b].buttonGUIStyle).
							normal.background.width + (Screen.width*topbarButtonsList.gap);
		}
	}
	
	
	/// <summary>
	/// Each setter only stores the value, and the bar shows it on the next OnGUI.
	/// </summary>
	public virtual void UpdatePlayerName(string playerName)
	{
		tempPlayerName = playerName;
	}
	
	public virtual void UpdatePlayerLevel(string playerLevel)
	{
		tempPlayerLevel = playerLevel;
	}
	
	public virtual void UpdatePlayerClass(string playerClass)
	{
		tempPlayerClass = playerClass;
	}
	
	public virtual void UpdatePlayerAP(string apAmount)
	{
		tempPlayerActionPoints = apAmount;
	}
	
	public virtual void UpdatePlayerGold(string goldAmount)
	{
		tempPlayerGold = goldAmount;
	}
	
	public virtual void UpdatePlayerBattlePoints(string battlePointAmount)
	{
		tempPlayerBattlePoints = battlePointAmount;
	}
	
	/// <summary>
	/// Expects a percentage, because the bar divides by 100 and the label adds a percent sign.
	/// </summary>
	public virtual void UpdatePlayerExp(int expPerc)
	{
		tempPlayerExp = expPerc;
	}
}
