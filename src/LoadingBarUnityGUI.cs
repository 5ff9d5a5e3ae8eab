/*
 * Draws the loading bar with Unity's immediate-mode GUI in OnGUI while isOn is true. The frame is
 * sized from its image or from the screen, times scale, and centred at the screen fractions xPos
 * and yPos. The bar sits inside the frame at fractional offsets, with its width scaled by
 * progress. The text is placed by offsets that are fractions of the screen.
 */
using UnityEngine;

[ExecuteInEditMode]

public class LoadingBarUnityGUI : LoadingBarGUI
{
	public bool isOn = false;
	public bool isFullBar = true;
	public float xPos = 0.5f;
	public float yPos = 0.5f;
	public bool isSizeBaseOnImage = true;
	public float scale = 1;
	public GUISkin loadingGUISkin;
	private float currBarScale;
	public float barWidthScale = .79f;
	public float barHeightScale = .4f;
	public float barXposOffset = .11f;
	public float barYposOffset = .25f;
	public float loadingTextXposOffset = 0;
	public float loadingTextYposOffset = -.07f;
	
	public string LoadingBarMessage = "No Message Set!";
	private string loadBarName = string.Empty;

	public Texture2D frameImage;
	public Texture2D barImage;

	void Start()
	{
		if(isFullBar)
		{
			// With isFullBar set, the bar shows full until the first setProgress call.
			currBarScale = 1f;
		}
		DisableForMobileHelper.disableForMobile(this);
	}

	public override void enableLoadingBar(string loadBarName)
	{
		this.loadBarName = loadBarName;
		isOn = true;
		setProgress(0);
	}

	public override void setProgress(int progress)
	{
		// Maps 0–100 to 0–1; for example, 45 becomes 0.45.
		currBarScale = progress/100f;
		LoadingBarMessage = this.loadBarName + ": " + progress + "%";
	}

	public override void HideLoadingBar()
	{
		isOn = false;
		loadBarName = null;
	}

	void OnGUI()
	{
		if(isOn)
		{
			GUI.skin = loadingGUISkin;
			// Depth 0 sets the draw order of this GUI against other OnGUI scripts.
			GUI.depth = 0;
			
			float popWindowWidth;
			float popWindowHeight;
			if(isSizeBaseOnImage)
			{
				// Frame size comes from the image: a 400-pixel-wide image at scale 1 gives a width
				// of 400.
				popWindowWidth = frameImage.width*scale;
				popWindowHeight = frameImage.height*scale;
			}
			else
			{
				// Here the frame size is a fraction of the screen instead.
				popWindowWidth = Screen.width*scale;
				popWindowHeight = Screen.height*scale;
			}
			//center
			float popWindowPosX = Screen.width*xPos-popWindowWidth/2f;
			// Centring: with a 1000-pixel-wide screen, xPos 0.5 and a width of 400, the x position
			// is 500 - 200 = 300.
			float popWindowPosY = Screen.height*yPos-popWindowHeight/2f;

			GUIStyle labelStyle = new GUIStyle();
			labelStyle.normal.background = frameImage;
			GUI.Label(new Rect(popWindowPosX,popWindowPosY,
			                   popWindowWidth,popWindowHeight), string.Empty, labelStyle);

			
			// With the defaults, the bar starts 11% of the frame width in from the frame's left
			// edge.
			float barPosX = popWindowPosX+popWindowWidth*barXposOffset;
			float barPosY = popWindowPosY+popWindowHeight*barYposOffset;

			// For a width of 400 at 45%, the bar width is 400 × 0.79 × 0.45 = 142.2.
			float barWidth = popWindowWidth*barWidthScale*currBarScale;
			float barHeight = popWindowHeight*barHeightScale;
			
			GUIStyle barStyle = new GUIStyle();
			barStyle.normal.background = barImage;
			GUI.Label(new Rect(barPosX,barPosY,barWidth,barHeight), string.Empty,	barStyle);
			
			// These offsets are fractions of the screen, not the frame. On a 600-pixel-tall
			// screen, -0.07 puts the text 42 pixels above the frame's top.
			float loadingTextX = popWindowPosX+Screen.width*loadingTextXposOffset;
			float loadingTextY = popWindowPosY+Screen.height*loadingTextYposOffset;
			// The style named "loadingStyle" is looked up in the current GUI skin, so
			// loadingGUISkin must define it.
			GUI.Label(new Rect(loadingTextX, loadingTextY, popWindowWidth,popWindowHeight), LoadingBarMessage, "loadingStyle");

		}
	}
}
