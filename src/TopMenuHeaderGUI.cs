/*
 * Draws a header bar: a full-width frame strip, a centred header image, and SFX and Music toggles
 * at the top right whose states are kept in private fields between frames.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode()]
public class TopMenuHeaderGUI : MonoBehaviour {
	
	//	-- Top bar GUI Skin
	public GUISkin topbarGUISkin;
	
	//	-- The FRAME image
	public Texture2D frameImage;
	
	//	-- The HEADER image
	public Texture2D headerImage;
	public float headerYpos = 0.125f;
	public float musicSfxFromRightOffset = 0.025f;
	public float musicSfxFromYOffset = 0.01f;
	private bool toggle_sfx;		//	-- temporary
	private bool toggle_music;	//	-- temporary

	
	public virtual void DrawGUI ()
	{
		GUI.skin = topbarGUISkin;
		
		GUIStyle style = new GUIStyle();
		float posx;
		float posy;
		float width;
		float height;
		
		//	-- Draw the background
		style.normal.background = frameImage;
		
		GUI.Label(new Rect(0,0 , Screen.width, frameImage.height),
					string.Empty,
		  		  style);
		
		//	-- Draws the header image
		style.normal.background = headerImage;
		
		// Both halves use integer division before subtracting: a 1024-wide screen and a 301-wide
		// header give 512 - 150 = 362.
		posx = Screen.width/2 - headerImage.width/2;
		// The header is centred on headerYpos of the screen height: 768 * 0.125 = 96, minus half
		// of a 101-pixel image (50 after integer division), gives 46.
		posy = (Screen.height*headerYpos) - (headerImage.height/2);
		width = headerImage.width;
		height = headerImage.height;
		
		GUI.Label(new Rect(posx,posy,width,height), string.Empty,
		  		  style);
		
		//	-- SFX & MUSIC BUTTONS
		float sfx_width = topbarGUISkin.GetStyle("SFX").normal.background.width;
		float sfx_height = topbarGUISkin.GetStyle("SFX").normal.background.height;
		float music_width = topbarGUISkin.GetStyle("Music").normal.background.width;
		float music_height = topbarGUISkin.GetStyle("Music").normal.background.height;
		
		// Music sits against the right margin with SFX directly to its left: on a 1024-wide screen
		// the offset is 25.6, so two 40-pixel buttons put music at 958.4 and SFX at 918.4.
		float sfx_posX = Screen.width - (sfx_width+music_width + (Screen.width*musicSfxFromRightOffset));
		float sfx_posY = sfx_height - (Screen.height*musicSfxFromYOffset);
		float music_posX = Screen.width - (music_width + (Screen.width*musicSfxFromRightOffset));
		float music_posY = music_height - (Screen.height*musicSfxFromYOffset);
		
		
		toggle_sfx = GUI.Toggle(new Rect(sfx_posX, sfx_posY, sfx_width, sfx_height),
								toggle_sfx, string.Empty, "SFX");
		
		toggle_music = GUI.Toggle(new Rect(music_posX, music_posY, music_width, music_height),
								  toggle_music, string.Empty, "Music");
	}
}
