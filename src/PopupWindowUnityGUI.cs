/*
 * Shows one popup window at a time, built from a template chosen by popup id and filled with
 * options the caller passes in. EnablePopup loads the template and spawns its prefabs. It files
 * each option into a dictionary keyed by the option's Id, gathers message strings per layout
 * group, works out the screen rectangles and builds an ordered list of elements to draw. OnGUI
 * opens a full-screen GUI.Window on each GUI pass, and its callback walks that list and draws each
 * element. Disable_Popup tears this state down, bumps a generation counter that drawing code
 * checks, and raises OnPopupDisabledEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Popup_Window.Options;

/// <summary>
/// Signature of the event raised by Disable_Popup once the popup state has been cleared.
/// </summary>
public delegate void PopupDisabledEvent();

/// <summary>
/// Unity IMGUI component that owns the popup state. All drawing happens in OnGUI, so nothing
/// appears until EnablePopup has run. A second EnablePopup is ignored until Disable_Popup turns the
/// popup off.
/// </summary>
public class PopupWindowUnityGUI: WindowFrameGUI, CloseablePopupWindow, PopupWindowGUI
{

	/// <summary>
	/// Raised at the end of Disable_Popup, after handlers, messages, layers and prefab instances
	/// have been cleared, so a subscriber can open the next popup from inside it.
	/// </summary>
	public event PopupDisabledEvent OnPopupDisabledEvent;

	private Rect popupRect;  //Rect for popup window

	/// <summary>
	/// Init_Rects sets it to (0, 0) with the full screen size, and OnGUI writes back the rectangle
	/// GUI.Window returns on each pass.
	/// </summary>
	private Rect windowRect; //Rect for draging window

	// Controls the popup window life
	private bool is_on = false;

	// Counts closes, so drawing code can tell when the popup it started with has been closed
	private int popupGeneration = 0;

	/// <summary>
	/// Assigned to GUI.skin at the start of every OnGUI pass. Button, toggle and close-button sizes
	/// are read from the normal background textures of its styles, so each style used needs one.
	/// </summary>
	public GUISkin gSkin;

	/// <summary>
	/// Stretched over the whole screen as the first layer unless the template disables dimming.
	/// </summary>
	public Texture2D dimImage;

	/// <summary>
	/// Set only when the template has a custom background image; otherwise it keeps the texture
	/// from an earlier popup. Init_Rects reads it when the popup size is based on the background
	/// image.
	/// </summary>
	private Texture2D customBgImage;

	/// <summary>
	/// Name of the gSkin style for the close button; its normal background texture gives the
	/// button's width and height.
	/// </summary>
	public string gStyleButtonClose = "BTN_CLOSE_01";

	/// <summary>
	/// Close button centre as a fraction of popup width from the popup's left edge. With the
	/// defaults 1 and 0, the button is centred on the popup's top-right corner.
	/// </summary>
	public float buttonCloseXOffset = 1.0f;

	/// <summary>
	/// Close button centre as a fraction of popup height from the popup's top edge.
	/// </summary>
	public float buttonCloseYOffset = 0.0f;

	private Rect buttonCloseRect;

	/// <summary>
	/// Copied from the template in EnablePopup and checked by Draw_CloseButton.
	/// </summary>
	private bool is_buttonClose_disable = false;

	private bool is_dimBackground_disable = false;

	/// <summary>
	/// Read once when the component is created. EnablePopup indexes its PopupWindowTemplates by the
	/// integer value of the Popup id.
	/// </summary>
	private readonly PopupWindowTemplateData popupWindowTemplateData = DuelingBladesInjector.PopupWindowTemplateData;

	/// <summary>
	/// Template of the popup being shown; it is replaced only when EnablePopup accepts a new popup.
	/// </summary>
	private PopupWindowTemplate windowTemplate = new PopupWindowTemplate();

	/// <summary>
	/// Elements in draw order; later entries are drawn over earlier ones. Filled by
	/// Init_PopupGUILayerList and emptied by Disable_Popup.
	/// </summary>
	private List<PopupGUIElementTemplate> popupGUILayerList = new List<PopupGUIElementTemplate>();

	/// <summary>
	/// Keyed by option Id; a later option with the same Id replaces the earlier one. Drawing
	/// indexes these dictionaries directly, so each button, toggle button and slider in the
	/// template needs a matching option or the lookup throws.
	/// </summary>
	private Dictionary<ButtonOptionType, ButtonOption> popupButtonHandlers = new Dictionary<ButtonOptionType, ButtonOption>();

	private Dictionary<SliderOptionType, SliderOption> popupSliderHandlers = new Dictionary<SliderOptionType, SliderOption>();

	private Dictionary<ToggleButtonOptionType, ToggleButtonOption> popupToggleButtonHandlers = new Dictionary<ToggleButtonOptionType, ToggleButtonOption>();

	private Dictionary<ImageOptionType, ImageOption> imageHandlers = new Dictionary<ImageOptionType, ImageOption>();

	/// <summary>
	/// Keyed by message layout group index. Each entry holds that group's strings in the order they
	/// were added, and Draw_Messages reads them by message index.
	/// </summary>
	private Dictionary<int, PopupGuiMessages> popupGuiMessagesList = new Dictionary<int, PopupGuiMessages>();

	private TextOption textOptions;

	/// <summary>
	/// Prefab instances spawned for the current popup; this component destroys them in
	/// Disable_Popup.
	/// </summary>
	private readonly List<UnityEngine.Object> prefabs = new List<UnityEngine.Object>();

	private void Start(){
		DisableForMobileHelper.disableForMobile (this);
	}

	/// <summary>
	/// The template is looked up before the is_on check, so id must be a valid index even while a
	/// popup is showing. Options are handled in the order given. Text, button, slider, toggle
	/// button and image options are recognised, and any other option type is skipped.
	/// </summary>
	public void EnablePopup (Popup id, params PopupOption[] options)
	{
		PopupWindowTemplate popupWindowTemplate = popupWindowTemplateData.PopupWindowTemplates [(int)id];
		if (!is_on) {
			windowTemplate = popupWindowTemplate;
			createPrefabs ();
			Debug.Log ("Turning on popup: " + windowTemplate.id + " option count: " + options.Length);
			foreach (PopupOption popupOption in options) {
				if (popupOption is TextOption) {
					TextOption textOptions = (TextOption)popupOption;
					// Each TextOption is offered every message template in the window, and each
					// translation it produces is appended to that template's group. Two
					// TextOptions that both translate one template therefore add two strings.
					foreach (PopupMessageTemplate popupMessageTemplate in windowTemplate.Get_All_PopupMessageTemplates()) {
						int id_layout = windowTemplate.Get_Id_MessageLayoutGroup (popupMessageTemplate);
						if (textOptions.canTranslate (popupMessageTemplate.message)) {
							string message = textOptions.TranslateString_TextOptions (popupMessageTemplate.message);
							// The first string for a group creates its PopupGuiMessages; later
							// ones are appended in template order.
							if (popupGuiMessagesList.ContainsKey (id_layout)) {
								popupGuiMessagesList [id_layout].messages.Add (message);
							} else {
								popupGuiMessagesList.Add (id_layout, new PopupGuiMessages (message));
							}
						}
					}
				} else if (popupOption is ButtonOption) {
					ButtonOption buttonOption = (ButtonOption)popupOption;
					popupButtonHandlers [buttonOption.Id] = buttonOption;
				} else if (popupOption is SliderOption) {
					SliderOption sliderOption = (SliderOption)popupOption;
					popupSliderHandlers [sliderOption.Id] = sliderOption;
				} else if (popupOption is ToggleButtonOption) {
					ToggleButtonOption toggleButtonOption = (ToggleButtonOption)popupOption;
					popupToggleButtonHandlers [toggleButtonOption.Id] = toggleButtonOption;
					Debug.Log ("Adding toggle button................    " + popupToggleButtonHandlers [toggleButtonOption.Id].Id);
				} else if (popupOption is ImageOption) {
					ImageOption imageOption = popupOption as ImageOption;
					imageHandlers [imageOption.Id] = imageOption;
				}
			}

			// This runs after the options loop. A message without "{" is taken as literal text. The
			// first literal in a group replaces that group's whole list, and later literals are
			// appended to it. Translated messages already
			// collected for the same group are discarded.
			HashSet<int> literalGroups = new HashSet<int> ();
			// Example: a group whose templates are the literals "Title" and "Score" ends up as
			// ["Title", "Score"], whatever the TextOptions produced for it.
			foreach (PopupMessageTemplate popupMessageTemplate in windowTemplate.Get_All_PopupMessageTemplates()) {
				int id_layout = windowTemplate.Get_Id_MessageLayoutGroup (popupMessageTemplate);
				if (!popupMessageTemplate.message.Contains ("{")) {
					if (literalGroups.Add (id_layout)) {
						popupGuiMessagesList [id_layout] = new PopupGuiMessages (popupMessageTemplate.message);
					} else {
						popupGuiMessagesList [id_layout].messages.Add (popupMessageTemplate.message);
					}
				}
			}

			if (windowTemplate.baseTemplate.Has_CustomBgImage ()) {
				customBgImage = windowTemplate.baseTemplate.Get_BgImage ();
			}
			// Rectangles are computed before the layer list and before is_on turns true, because
			// every draw step positions itself relative to popupRect.
			Init_Rects ();
			Init_PopupGUILayerList ();

			// is_on is set last, so OnGUI draws nothing until all of the state above is in place.
			is_buttonClose_disable = windowTemplate.baseTemplate.is_buttonClose_disable;
			is_dimBackground_disable = windowTemplate.baseTemplate.is_dimBackground_disable;
			is_on = true;
		}
	}

	/// <summary>
	/// Also called by the close button and possibly by option handlers during drawing. The
	/// generation increment lets a Draw_Buttons loop that called a handler detect that this popup
	/// closed, even if a new one was enabled since. The event fires only after all state is
	/// cleared.
	/// </summary>
	public void Disable_Popup ()
	{
		Debug.Log ("Disabled called!");
		is_on = false;
		popupGeneration++;
		popupButtonHandlers.Clear ();
		popupSliderHandlers.Clear ();
		popupToggleButtonHandlers.Clear ();
		popupGuiMessagesList.Clear ();
		popupGUILayerList.Clear ();
		imageHandlers.Clear ();
		cleanupPrefabs ();
		if (OnPopupDisabledEvent != null) {
			OnPopupDisabledEvent ();
		}
	}

	private void createPrefabs ()
	{
		// Each path is loaded from Resources as a GameObject and instantiated. DontDestroyOnLoad
		// keeps the instances alive across scene loads until cleanupPrefabs destroys them.
		foreach (string path in windowTemplate.PrefabPaths) {
			GameObject prefab = (GameObject)Resources.Load (path, typeof(GameObject));
			UnityEngine.Object instance = UnityEngine.Object.Instantiate (prefab);
			DontDestroyOnLoad (instance);
			prefabs.Add (instance);
		}
	}

	/// <summary>
	/// Unity defers Destroy to the end of the frame. The list is cleared at once so the next popup
	/// starts with no instances.
	/// </summary>
	private void cleanupPrefabs ()
	{
		foreach (UnityEngine.Object instance in prefabs) {
			UnityEngine.Object.Destroy (instance);
		}
		prefabs.Clear ();
	}

	/// <summary>
	/// Width and height are template fractions of either the background image size or the screen
	/// size. The popup is centred on (x, y), given as screen fractions. Example: screen 1000x800,
	/// width 0.5, height 0.4 and x = y = 0.5 give a 500x320 popup at (250, 240). A 40x40 close
	/// button with offsets 1 and 0 then gets the rect (730, 220, 40, 40).
	/// </summary>
	private void Init_Rects ()
	{

		float width;
		float height;

		if (windowTemplate.baseTemplate.is_size_based_on_bg_image_size) {
			width = windowTemplate.baseTemplate.width * customBgImage.width;
			height = windowTemplate.baseTemplate.height * customBgImage.height;
		} else {
			width = windowTemplate.baseTemplate.width * Screen.width; 
			height = windowTemplate.baseTemplate.height * Screen.height;
		}

		float buttonCloseWidth = gSkin.FindStyle (gStyleButtonClose).normal.background.width;
		float buttonCloseHeight = gSkin.FindStyle (gStyleButtonClose).normal.background.height;

		float buttonCloseX = buttonCloseXOffset * width - buttonCloseWidth / 2.0f;
		float buttonCloseY = buttonCloseYOffset * height - buttonCloseHeight / 2.0f;

		float popupX = windowTemplate.baseTemplate.x * Screen.width - width / 2.0f;
		float popupY = windowTemplate.baseTemplate.y * Screen.height - height / 2.0f;

		buttonCloseX += popupX;
		buttonCloseY += popupY;
	
		// The window starts at the screen origin with full-screen size, so coordinates used inside
		// OnWindow match screen coordinates.
		windowRect = new Rect (0, 0, Screen.width, Screen.height);
		popupRect = new Rect (popupX, popupY, width, height);
		buttonCloseRect = new Rect (buttonCloseX, buttonCloseY, buttonCloseWidth, buttonCloseHeight);
	}

	/// <summary>
	/// Fixed and per-group elements are added in this order. Add_PopupGUILayerList places each one
	/// using its layer value, so the final draw order depends on both this call order and the
	/// template layers.
	/// </summary>
	private void Init_PopupGUILayerList ()
	{
		
		Add_PopupGUILayerList (new PopupGUIElementTemplate (PopupGUIElementType.DIM));

		Init_PopupGUILayerList_BgImage ();

		Add_PopupGUILayerList (new PopupGUIElementTemplate (PopupGUIElementType.FRAME));

		Init_PopupGUILayerList_Messages ();

		Init_PopupGUILayerList_Buttons ();
	
		Init_PopupGUILayerList_ToggleButtons ();

		Init_PopupGUILayerList_Sliders ();

		Init_PopupGUILayerList_Images ();

		Add_PopupGUILayerList (new PopupGUIElementTemplate (PopupGUIElementType.CLOSE_BUTTON));
	}

	private void Init_PopupGUILayerList_BgImage ()
	{
		// A negative bgImageLayer selects the constructor without a layer value. Otherwise BG is
		// created with id 0 and the template's layer.
		if (windowTemplate.baseTemplate.bgImageLayer < 0) {
			Add_PopupGUILayerList (new PopupGUIElementTemplate (PopupGUIElementType.BG));
		} else {
			Add_PopupGUILayerList (new PopupGUIElementTemplate (PopupGUIElementType.BG, 0, windowTemplate.baseTemplate.bgImageLayer));
		}
	}

	private void Init_PopupGUILayerList_Messages ()
	{
		// One MESSAGES element per message layout group, with the group index as id so
		// Draw_Messages can look the group up.
		if (windowTemplate.Has_Messages ()) {
			for (int i = 0; i < windowTemplate.Get_Count_MessagesLayoutGroup(); i++) {
				Add_PopupGUILayerList (new PopupGUIElementTemplate (PopupGUIElementType.MESSAGES, i, windowTemplate.Get_MessagesLayout (i).layer));
			}
		}
	}

	private void Init_PopupGUILayerList_Buttons ()
	{
		// Same scheme for buttons: the element id is the layout group index that Draw_Buttons
		// receives.
		if (windowTemplate.Has_Buttons ()) {
			for (int i = 0; i < windowTemplate.Get_Count_ButtonsLayoutGroup(); i++) {
				Add_PopupGUILayerList (new PopupGUIElementTemplate (PopupGUIElementType.BUTTONS, i, windowTemplate.Get_ButtonsLayout (i).layer));
			}
		}
	}

	private void Init_PopupGUILayerList_ToggleButtons ()
	{
		if (windowTemplate.Has_ToggleButtons ()) {
			for (int i = 0; i < windowTemplate.Get_Count_ToggleButtonsLayoutGroup(); i++) {
				Add_PopupGUILayerList (new PopupGUIElementTemplate (PopupGUIElementType.TOGGLE_BUTTONS, i, windowTemplate.Get_ToggleButtonsLayout (i).layer));
			}
		}
	}

	private void Init_PopupGUILayerList_Sliders ()
	{
		if (windowTemplate.Has_Sliders ()) {
			for (int i =0; i < windowTemplate.Get_Count_SlidersLayoutGroup(); i++) {
				Add_PopupGUILayerList (new PopupGUIElementTemplate (PopupGUIElementType.SLIDERS, i, windowTemplate.Get_SlidersLayout (i).layer));
			}
		}
	}

	private void Init_PopupGUILayerList_Images ()
	{
		// One IMAGES element per image template, with the image index as id for Draw_Image.
		if (windowTemplate.imagesTemplate.Is_Valid ()) {
			for (int i=0; i< windowTemplate.imagesTemplate.Get_PopupImagesCount(); i++) {

				Add_PopupGUILayerList (new PopupGUIElementTemplate (PopupGUIElementType.IMAGES, i, windowTemplate.imagesTemplate.Get_PopupImageTemplate (i).layer));
			}
		}
	}

	/// <summary>
	/// The layer value is used as a list position rather than compared against every entry. A layer
	/// at or past the end appends the element. Otherwise the element goes just after the entry at
	/// that position if that entry's layer is not greater, and just before it if it is. Example:
	/// with four entries and a new layer of 2, the element goes to index 3 if entry 2 has layer 2,
	/// or to index 2 if entry 2 has layer 5.
	/// </summary>
	private void Add_PopupGUILayerList (PopupGUIElementTemplate element)
	{
		if (popupGUILayerList.Count < 1) {
			popupGUILayerList.Add (element);
		} else {
			if (element.layer >= popupGUILayerList.Count) {
				popupGUILayerList.Add (element);
			} else {
				if (popupGUILayerList [element.layer].layer <= element.layer) {
					popupGUILayerList.Insert (element.layer + 1, element);
				} else {
					popupGUILayerList.Insert (element.layer, element);
				}
			}
		}
	}

	/// <summary>
	/// Unity calls this once per GUI event, several times a frame. The skin is set before drawing
	/// on every call. The popup is drawn through OnWindow inside window 0.
	/// </summary>
	private void OnGUI ()
	{
		if (!is_on)
			return;

		GUI.skin = gSkin;

		windowRect = GUI.Window (0, windowRect, OnWindow, string.Empty);

	}

	// Draws all the PopupGUILayers in the layer ordering
	private void Draw_GUILayer_Range ()
	{
		for (int i = 0; i < popupGUILayerList.Count; i++) {
			// Checked before each element because the close button or a button handler can call
			// Disable_Popup partway through this loop. Once the popup is off, the remaining
			// elements are not drawn.
			if (!is_on) {
				return;
			} 
			PopupGUIElementTemplate element = popupGUILayerList [i];
			Draw_PopupGUIElement (element);
		}
	}

	/// <summary>
	/// Dispatches one element to its drawer. The element id carries the layout group or image index
	/// for element types that have several.
	/// </summary>
	private void Draw_PopupGUIElement (PopupGUIElementTemplate element)
	{
		switch (element.elementType) {
		case PopupGUIElementType.DIM:
			Draw_Dim ();
			break;
		case PopupGUIElementType.BG:
			Draw_Bg ();
			break;
		case PopupGUIElementType.FRAME:
			Draw_Frame ();
			break;
		case PopupGUIElementType.MESSAGES:
			Draw_Messages (element.id);
			break;
		case PopupGUIElementType.BUTTONS:
			Draw_Buttons (element.id);
			break;
		case PopupGUIElementType.TOGGLE_BUTTONS:
			Draw_ToggleButtons (element.id);
			break;
		case PopupGUIElementType.SLIDERS:
			Draw_Sliders (element.id);
			break;
		case PopupGUIElementType.IMAGES:
			Draw_Image (element.id);
			break;
		case PopupGUIElementType.CLOSE_BUTTON:
			Draw_CloseButton ();
			break;
		default:
			break;
		}
	}

	private void Draw_Dim ()
	{
		if (!is_dimBackground_disable) {
			// A fresh GUIStyle with only the dim texture as background, so none of the skin's
			// label styling applies to the full-screen label.
			GUIStyle bgStyle = new GUIStyle ();
			bgStyle.normal.background = dimImage;
			GUI.Label (new Rect (0, 0, Screen.width, Screen.height), string.Empty, bgStyle);
		}
	}

	/// <summary>
	/// The background is an empty label over popupRect; without a custom image, the style has no
	/// background texture.
	/// </summary>
	private void Draw_Bg ()
	{
		GUIStyle bgStyle = new GUIStyle ();
		if (windowTemplate.baseTemplate.Has_CustomBgImage ()) {
			bgStyle.normal.background = windowTemplate.baseTemplate.Get_BgImage ();
		} else {
			isFrameOnly = false;
		}
		GUI.Label (popupRect, string.Empty, bgStyle);
	}

	private void Draw_Frame ()
	{
		// Uses the inherited Draw to paint the frame over popupRect unless the template disables
		// the frame.
		if (!windowTemplate.baseTemplate.is_disableFrame) {
			Draw (popupRect);
		}
	}

	/// <summary>
	/// Adds space between two neighbouring items, as a fraction of popup width for horizontal
	/// layouts or popup height for vertical ones. For example, gap 0.02 in a 500-pixel-wide popup
	/// adds 10 pixels. Any other layout string adds nothing.
	/// </summary>
	private void Draw_Gap (string layout, float gap)
	{
		switch (layout) {
		case "horizontal":
			GUILayout.Space (gap * popupRect.width);
			break;
		case "vertical":
			GUILayout.Space (gap * popupRect.height);
			break;
		}
	}

	// Messages
	private void Draw_Messages (int id)
	{		

		// An invalid group draws nothing. LayoutMessages_Begin and LayoutMessages_End make the
		// same check, so the area calls stay balanced.
		if (!windowTemplate.Get_MessagesLayout (id).Is_Valid ())
			return;
	
		LayoutMessages_Begin (windowTemplate.Get_MessagesLayout (id));

		for (int i = 0; i < windowTemplate.Get_MessagesLayout(id).Get_PopupMessagesCount(); i++) {
			PopupMessageTemplate popupMessageTemplate = windowTemplate.Get_PopupMessageTemplate (id, i);
			GUIContent content;
			// When no strings were collected for this group, a fallback label containing the group
			// id is drawn instead.
			if (!popupGuiMessagesList.ContainsKey (id)) {
				content = new GUIContent ("TEST asdf #" + id);
			} else {
				// The message index must exist in the group's list. A group filled only from
				// literal text holds one entry per literal message.
				content = new GUIContent (popupGuiMessagesList [id].messages [i]);
			}
		
			switch (windowTemplate.Get_MessagesLayout (id).layout) {
			case "horizontal":
				Draw_Messages_Horizontal (content, id, i);
				break;
			case "vertical":
				Draw_Messages_Vertical (content, id, i);
				break;
			}
		
			// Gaps go only between items, so a group of n items gets n - 1 gaps.
			if (i < windowTemplate.Get_MessagesLayout(id).Get_PopupMessagesCount() - 1) {
				Draw_Gap (windowTemplate.Get_MessagesLayout (id).layout, windowTemplate.Get_MessagesLayout (id).gap);
			}
		}

		LayoutMessages_End (windowTemplate.Get_MessagesLayout (id));
	}

	/// <summary>
	/// Labels in a horizontal group keep their natural width and take the group's height fraction
	/// of popup height. For example, 0.1 of a 320-pixel popup gives 32 pixels.
	/// </summary>
	private void Draw_Messages_Horizontal (GUIContent messageContent, int id_layoutGroup, int id_messageTemplate)
	{
		string gStyle = windowTemplate.Get_PopupMessageTemplate (id_layoutGroup, id_messageTemplate).gStyle;
		float height = windowTemplate.Get_MessagesLayout (id_layoutGroup).height * popupRect.height;
		GUILayout.Label (messageContent, gStyle, GUILayout.ExpandWidth (false), GUILayout.Height (height));
	}

	/// <summary>
	/// In a vertical group, the label style alone decides each label's size.
	/// </summary>
	private void Draw_Messages_Vertical (GUIContent messageContent, int id_layoutGroup, int id_messageTemplate)
	{
		string gStyle = windowTemplate.Get_PopupMessageTemplate (id_layoutGroup, id_messageTemplate).gStyle;
		GUILayout.Label (messageContent, gStyle);
	}

	/// <summary>
	/// Opens a GUILayout area sized as fractions of the popup and centred on (x, y) in popup
	/// fractions, offset by popupRect's position. Example: a 500x320 popup at (250, 240) with x
	/// 0.5, y 0.25, width 0.8 and height 0.2 gives a 400x64 area at (300, 288). Any other layout
	/// opens the area without a group, and End mirrors that.
	/// </summary>
	private void LayoutMessages_Begin (PopupWindowMessagesTemplate messagesTemplate)
	{
		if (!messagesTemplate.Is_Valid ())
			return;
	
		float elementWidth = messagesTemplate.width * popupRect.width;
		float elementHeight = messagesTemplate.height * popupRect.height;
		float elementX = popupRect.x + messagesTemplate.x * popupRect.width - elementWidth / 2.0f;
		float elementY = popupRect.y + messagesTemplate.y * popupRect.height -  elementHeight / 2.0f;

		GUILayout.BeginArea (new Rect (elementX, elementY, elementWidth, elementHeight));
		switch (messagesTemplate.layout) {
		case "horizontal":
			GUILayout.BeginHorizontal ();
			break;
		case "vertical":
			GUILayout.BeginVertical ();
			break;
		}
	
	}

	/// <summary>
	/// Closes in the reverse order of Begin: first the group, then the area.
	/// </summary>
	private void LayoutMessages_End (PopupWindowMessagesTemplate messagesTemplate)
	{
		if (!messagesTemplate.Is_Valid ())
			return;
		
		switch (messagesTemplate.layout) {
		case "horizontal":
			GUILayout.EndHorizontal ();
			break;
		case "vertical":
			GUILayout.EndVertical ();
			break;
		}
		GUILayout.EndArea ();
	}

	/// <summary>
	/// Replaces an existing string. The group and the message index must already exist, so this
	/// works only between EnablePopup and Disable_Popup.
	/// </summary>
	public void Set_PopupMessage (string message, int layoutGroupId, int messageId)
	{
		popupGuiMessagesList [layoutGroupId].messages [messageId] = message;
	}


	// Buttons
	private void Draw_Buttons (int id)
	{
	
		// Each button's size is its style's background texture size scaled by the group's width
		// and height factors, not by the popup size. For example, a 200x60 texture with factors
		// 0.5 gives a 100x30 button.
		if (!is_on || !windowTemplate.ValidateButtonLayout (id))
			return;
		
		PopupWindowButtonsTemplate buttonsTemplate = windowTemplate.Get_ButtonsLayout (id);

		LayoutButtons_Begin (buttonsTemplate);

		// Captured before the loop so a handler that closes this popup can be detected once it
		// returns.
		int generation = popupGeneration;
	
		for (int i = 0; i < buttonsTemplate.Get_PopupButtonsCount(); i++) {
			PopupButtonTemplate buttonTemplate = buttonsTemplate.Get_PopupButtonTemplate (i);
		
			float width = gSkin.GetStyle (buttonTemplate.gStyle).normal.background.width * buttonsTemplate.width;
			float height = gSkin.GetStyle (buttonTemplate.gStyle).normal.background.height * buttonsTemplate.height;

			// Throws if EnablePopup received no ButtonOption with this template id. Only the
			// placeholder named by ReplaceType is replaced. For example, a name "Play {A}" with
			// ReplaceType rendering as A and ButtonText "Again" becomes "Play Again".
			ButtonOption buttonOption = popupButtonHandlers [buttonTemplate.id];
			//Replacing the string inside {} to support Handling button text
			var text = buttonTemplate.name.Contains ("{") ? buttonTemplate.name.Replace ("{" + buttonOption.ReplaceType + "}", buttonOption.ButtonText) : buttonTemplate.name;
			if (GUILayout.Button (new GUIContent (text, buttonTemplate.image), buttonTemplate.gStyle, GUILayout.Width (width), GUILayout.Height (height))) {
			
				buttonOption.HandleEvent ();
				// The handler may have closed the popup and cleared the handler dictionaries, and
				// another popup may have been opened since. The
				// loop stops here, but LayoutButtons_End still runs afterwards, so BeginArea and
				// EndArea stay balanced.
				if (!is_on || popupGeneration != generation)
					break;
			}
			if (i < buttonsTemplate.Get_PopupButtonsCount()-1) {
				Draw_Gap (buttonsTemplate.layout, buttonsTemplate.gap);
			}
		}

		LayoutButtons_End (buttonsTemplate);
	}

	private void LayoutButtons_Begin (PopupWindowButtonsTemplate buttonsTemplate)
	{
		// Returns without opening anything for an invalid group; LayoutButtons_End checks the same
		// condition.
		if (!buttonsTemplate.Is_Valid ()) return;
		switch (buttonsTemplate.layout) {
		case "horizontal":
			LayoutButtons_Horizontal_Begin (buttonsTemplate);
			break;
		case "vertical":
			LayoutButtons_Vertical_Begin (buttonsTemplate);
			break;
		}
	}

	/// <summary>
	/// Sizes the area to fit the row. The width is the sum of texture widths plus n - 1 gaps of gap
	/// times popup width; the height is the tallest texture. Both are then scaled by the group
	/// factors and centred on (x, y). For example, textures 100 and 120 wide, gap 0.05, a 500-pixel
	/// popup and factor 1 give a width of 245.
	/// </summary>
	private void LayoutButtons_Horizontal_Begin (PopupWindowButtonsTemplate buttonsTemplate)
	{
		float elementWidth = 0;
		float elementHeight = 0;
		for (int i = 0; i < buttonsTemplate.Get_PopupButtonsCount(); i++) {
			string gStyle = buttonsTemplate.Get_PopupButtonTemplate (i).gStyle;
			elementWidth += gSkin.GetStyle (gStyle).normal.background.width;
			if (gSkin.GetStyle (gStyle).normal.background.height > elementHeight) {
				elementHeight = gSkin.GetStyle (gStyle).normal.background.height;
			}
		}
		elementWidth += buttonsTemplate.gap * popupRect.width * (buttonsTemplate.Get_PopupButtonsCount () - 1);
		elementWidth *= buttonsTemplate.width;
		elementHeight *= buttonsTemplate.height;
	
		float elementX = popupRect.x + buttonsTemplate.x * popupRect.width - elementWidth / 2.0f;
		float elementY = popupRect.y + buttonsTemplate.y * popupRect.height - elementHeight / 2.0f;
	
		GUILayout.BeginArea (new Rect (elementX, elementY, elementWidth, elementHeight));
		GUILayout.BeginHorizontal ();
	}

	/// <summary>
	/// Column form of the row sizing: texture heights are summed with gaps measured against popup
	/// height, and the widest texture sets the width.
	/// </summary>
	private void LayoutButtons_Vertical_Begin (PopupWindowButtonsTemplate buttonsTemplate)
	{
		float elementWidth = 0;
		float elementHeight = 0;
		for (int i = 0; i < buttonsTemplate.Get_PopupButtonsCount(); i++) {
			string gStyle = buttonsTemplate.Get_PopupButtonTemplate (i).gStyle;
			elementHeight += gSkin.GetStyle (gStyle).normal.background.height;
			if (gSkin.GetStyle (gStyle).normal.background.width > elementWidth) {
				elementWidth = gSkin.GetStyle (gStyle).normal.background.width;
			}
		}
		elementHeight += buttonsTemplate.gap * popupRect.height * (buttonsTemplate.Get_PopupButtonsCount () - 1);
		elementWidth *= buttonsTemplate.width;
		elementHeight *= buttonsTemplate.height;
	
		float elementX = popupRect.x + buttonsTemplate.x * popupRect.width - elementWidth / 2.0f;
		float elementY = popupRect.y + buttonsTemplate.y * popupRect.height - elementHeight / 2.0f;
	
		GUILayout.BeginArea (new Rect (elementX, elementY, elementWidth, elementHeight));
		GUILayout.BeginVertical ();
	}

	private void LayoutButtons_End (PopupWindowButtonsTemplate buttonsTemplate)
	{
		if (!buttonsTemplate.Is_Valid ())
			return;

		switch (buttonsTemplate.layout) {
		case "horizontal":
			GUILayout.EndHorizontal ();
			break;
		case "vertical":
			GUILayout.EndVertical ();
			break;
		}
		GUILayout.EndArea ();
	}

	//ToggleButtons
	private void Draw_ToggleButtons (int id)
	{
	
		// Draws each toggle button of the group, with gaps between them, inside the area opened by
		// LayoutToggleButtons_Begin.
		PopupWindowToggleButtonsTemplate toggleButtonLayoutTemplate = windowTemplate.Get_ToggleButtonsLayout (id);
	
	
		LayoutToggleButtons_Begin (toggleButtonLayoutTemplate);
	
		for (int i = 0; i < toggleButtonLayoutTemplate.Get_PopupToggleButtonsCount(); i++) {
			Draw_ToggleButton (toggleButtonLayoutTemplate, i);
			if (i < toggleButtonLayoutTemplate.Get_PopupToggleButtonsCount()-1) {
				Draw_Gap (toggleButtonLayoutTemplate.layout, toggleButtonLayoutTemplate.gap);
			}
		}

		LayoutToggleButtons_End (toggleButtonLayoutTemplate);
	}

	/// <summary>
	/// Here id is the button's index within its group, and that index is what HandleEvent receives.
	/// The style follows the option's Active flag. Clicking an already active button raises
	/// nothing. A disabled button is drawn as a label of the same size, so it cannot be clicked.
	/// </summary>
	private void Draw_ToggleButton (PopupWindowToggleButtonsTemplate toggleButtonLayoutTemplate, int id)
	{
	
		PopupToggleButtonTemplate toggleButtonTemplate = toggleButtonLayoutTemplate.Get_PopupToggleButtonTemplate (id);
		ToggleButtonOption toggleButtonOption = popupToggleButtonHandlers [toggleButtonTemplate.id];
		string gStyle = toggleButtonOption.Active ? toggleButtonTemplate.onGStyle : toggleButtonTemplate.offGStyle;


		float width = gSkin.GetStyle (gStyle).normal.background.width * toggleButtonLayoutTemplate.width;
		float height = gSkin.GetStyle (gStyle).normal.background.height * toggleButtonLayoutTemplate.height;

		if(!toggleButtonTemplate.is_disabled){
			if (GUILayout.Button (toggleButtonTemplate.name, gStyle, GUILayout.Width (width), GUILayout.Height (height))) {
				if (!toggleButtonOption.Active) {
					popupToggleButtonHandlers [toggleButtonTemplate.id].HandleEvent (id);
				}
			}
		}else{
			GUILayout.Label (toggleButtonTemplate.name, gStyle, GUILayout.Width (width), GUILayout.Height (height));
		}

	}

	/// <summary>
	/// When the handler for this template's id has an integer default, the template whose index
	/// equals it is marked on and disabled, and any other is marked off and enabled. For example, a
	/// default of 2 turns index 2 on and locks it. Without a default, the flags are left as they
	/// are.
	/// </summary>
	private PopupToggleButtonTemplate Get_ToggleButtons_PlayerPrefs_Settings (PopupToggleButtonTemplate popupToggleButtonTemplate, int id){
	
		if (popupToggleButtonHandlers [popupToggleButtonTemplate.id].Has_DefaultValue_Int ()) {
			int optionId = popupToggleButtonHandlers [popupToggleButtonTemplate.id].Get_DefaultValue_Int();
			if (optionId == id) {
				popupToggleButtonTemplate.is_on = true;
				popupToggleButtonTemplate.is_disabled = true;
			} else {
				popupToggleButtonTemplate.is_on = false;
				popupToggleButtonTemplate.is_disabled = false;
			}
		}
		return popupToggleButtonTemplate;
	}

	private void LayoutToggleButtons_Begin (PopupWindowToggleButtonsTemplate toggleButtonsTemplate)
	{
		switch (toggleButtonsTemplate.layout) {
		case "horizontal":
			LayoutToggleButtons_Horizontal_Begin (toggleButtonsTemplate);
			break;
		case "vertical":
			LayoutToggleButtons_Vertical_Begin (toggleButtonsTemplate);
			break;
		}
	}

	/// <summary>
	/// Sizes the area like the button row, but takes each texture from the on or off style by the
	/// template's is_on flag, whereas Draw_ToggleButton chooses by the option's Active flag.
	/// </summary>
	private void LayoutToggleButtons_Horizontal_Begin (PopupWindowToggleButtonsTemplate toggleButtonsTemplate)
	{
	
		float elementWidth = 0;
		float elementHeight = 0;
		for (int i = 0; i < toggleButtonsTemplate.Get_PopupToggleButtonsCount(); i++) {
			string gStyle;
			if (toggleButtonsTemplate.Get_PopupToggleButtonTemplate (i).is_on) {
				gStyle = toggleButtonsTemplate.Get_PopupToggleButtonTemplate (i).onGStyle;
			} else {
				gStyle = toggleButtonsTemplate.Get_PopupToggleButtonTemplate (i).offGStyle;
			}
			elementWidth += gSkin.GetStyle (gStyle).normal.background.width;
			if (gSkin.GetStyle (gStyle).normal.background.height > elementHeight) {
				elementHeight = gSkin.GetStyle (gStyle).normal.background.height;
			}
		}
		elementWidth += toggleButtonsTemplate.gap * popupRect.width * (toggleButtonsTemplate.Get_PopupToggleButtonsCount () - 1);
		elementWidth *= toggleButtonsTemplate.width;
		elementHeight *= toggleButtonsTemplate.height;
	
		float elementX = popupRect.x + toggleButtonsTemplate.x * popupRect.width - elementWidth / 2.0f;
		float elementY = popupRect.y + toggleButtonsTemplate.y * popupRect.height - elementHeight / 2.0f;
	
		GUILayout.BeginArea (new Rect (elementX, elementY, elementWidth, elementHeight));
		GUILayout.BeginHorizontal ();
	}

	/// <summary>
	/// Column form of the toggle sizing: heights are summed with gaps against popup height, and the
	/// widest texture sets the width.
	/// </summary>
	private void LayoutToggleButtons_Vertical_Begin (PopupWindowToggleButtonsTemplate toggleButtonsTemplate)
	{
		float elementWidth = 0;
		float elementHeight = 0;
		for (int i = 0; i < toggleButtonsTemplate.Get_PopupToggleButtonsCount(); i++) {
			string gStyle;
			if (toggleButtonsTemplate.Get_PopupToggleButtonTemplate (i).is_on) {
				gStyle = toggleButtonsTemplate.Get_PopupToggleButtonTemplate (i).onGStyle;
			} else {
				gStyle = toggleButtonsTemplate.Get_PopupToggleButtonTemplate (i).offGStyle;
			}
			elementHeight += gSkin.GetStyle (gStyle).normal.background.height;
			if (gSkin.GetStyle (gStyle).normal.background.width > elementWidth) {
				elementWidth = gSkin.GetStyle (gStyle).normal.background.width;
			}
		}
		elementHeight += toggleButtonsTemplate.gap * popupRect.height * (toggleButtonsTemplate.Get_PopupToggleButtonsCount () - 1);
		elementWidth *= toggleButtonsTemplate.width;
		elementHeight *= toggleButtonsTemplate.height;
	
		float elementX = popupRect.x + toggleButtonsTemplate.x * popupRect.width - elementWidth / 2.0f;
		float elementY = popupRect.y + toggleButtonsTemplate.y * popupRect.height - elementHeight / 2.0f;
	
		GUILayout.BeginArea (new Rect (elementX, elementY, elementWidth, elementHeight));
		GUILayout.BeginVertical ();
	}

	private void LayoutToggleButtons_End (PopupWindowToggleButtonsTemplate toggleButtonsTemplate)
	{
		switch (toggleButtonsTemplate.layout) {
		case "horizontal":
			GUILayout.EndHorizontal ();
			break;
		case "vertical":
			GUILayout.EndVertical ();
			break;
		}
		GUILayout.EndArea ();
	}

	//Slider
	private void Draw_Sliders (int id)
	{
		// LayoutSliders_End has no validity check of its own, so this early return keeps it from
		// closing an area that was never opened.
		if (!windowTemplate.Get_SlidersLayout (id).Is_Valid ()) return;
	
	
		LayoutSliders_Begin (windowTemplate.Get_SlidersLayout (id));
	
		for (int i = 0; i < windowTemplate.Get_SlidersLayout (id).Get_PopupSlidersCount (); i++) {
			PopupSliderTemplate slidersTemplate = windowTemplate.Get_PopupSliderTemplate (id, i);
			SliderAlignmentType sliderAlignmentType = slidersTemplate.type;
			// Only HORIZONTAL sliders are drawn; a slider of another type is skipped but still
			// gets a gap after it.
			switch (sliderAlignmentType) {
			case SliderAlignmentType.HORIZONTAL:
				Draw_SliderHorizontal (slidersTemplate);
				break;
			default:
				break;
			}
			if (i < windowTemplate.Get_SlidersLayout(id).Get_PopupSlidersCount() - 1) {
				Draw_Gap (windowTemplate.Get_SlidersLayout (id).layout, windowTemplate.Get_SlidersLayout (id).gap);
			}
		}

		LayoutSliders_End (windowTemplate.Get_SlidersLayout (id));
	}


	private void Draw_SliderHorizontal (PopupSliderTemplate sliderTemplate)
	{
		// The thumb and rail images are written into the active skin, which is gSkin. They stay in
		// effect for later sliders and passes until another template supplies its own.
		if (sliderTemplate.Get_ThumbImage () != null) {
			GUI.skin.horizontalSliderThumb.normal.background = sliderTemplate.Get_ThumbImage ();
			GUI.skin.horizontalSliderThumb.active.background = sliderTemplate.Get_ThumbImage ();
			GUI.skin.horizontalSliderThumb.hover.background = sliderTemplate.Get_ThumbImage ();
			GUI.skin.horizontalSliderThumb.fixedWidth = sliderTemplate.Get_ThumbImage ().width;
			GUI.skin.horizontalSliderThumb.fixedHeight = sliderTemplate.Get_ThumbImage ().height;
		}
		if (sliderTemplate.Get_RailImage () != null) {
			GUI.skin.horizontalSlider.normal.background = sliderTemplate.Get_RailImage ();
		}
	
		// When the handler has a default, it is loaded into the template value before each draw.
		if (popupSliderHandlers [sliderTemplate.id].Has_DefaultValue ()) {
			sliderTemplate.value = popupSliderHandlers [sliderTemplate.id].Get_DafualtValue ();
		}
	
		sliderTemplate.value = GUILayout.HorizontalSlider (sliderTemplate.value, sliderTemplate.minValue, sliderTemplate.maxValue);
		// The handler receives the current value on every GUI pass, whether or not it changed.
		popupSliderHandlers [sliderTemplate.id].HandleEvent (sliderTemplate.value);
	}

	private void LayoutSliders_Begin (PopupWindowSlidersTemplate slidersTemplate)
	{
		if (!slidersTemplate.Is_Valid ()) return;
	
		// Placed like the message area: size and centre are fractions of the popup, offset by
		// popupRect's position.
		float elementWidth = slidersTemplate.width * popupRect.width;
		float elementHeight = slidersTemplate.height * popupRect.height;
		float elementX = popupRect.x + slidersTemplate.x * popupRect.width - elementWidth / 2.0f;
		float elementY = popupRect.y + slidersTemplate.y * popupRect.height -  elementHeight / 2.0f;
	
		GUILayout.BeginArea (new Rect (elementX, elementY, elementWidth, elementHeight));
		switch (slidersTemplate.layout) {
		case "vertical":
			GUILayout.BeginVertical ();
			break;
		case "horizontal":
			GUILayout.BeginHorizontal ();
			break;
		}
	
	}

	private void LayoutSliders_End (PopupWindowSlidersTemplate slidersTemplate)
	{
		switch (slidersTemplate.layout) {
		case "vertical":
			GUILayout.EndVertical ();
			break;
		case "horizontal":
			GUILayout.EndHorizontal ();
			break;
		}
		GUILayout.EndArea ();
	}

	//Images
	private void Draw_Image (int id)
	{
	
		// id is the image index assigned in Init_PopupGUILayerList_Images. The path "BOX" selects
		// a plain box; any other path goes to Draw_LoadImage.
		PopupImageTemplate imageTemplate = windowTemplate.imagesTemplate.Get_PopupImageTemplate (id);
	
		if (imageTemplate.imagePath == "BOX") {
			Draw_Box (imageTemplate);
		} else {
			Draw_LoadImage (imageTemplate);
		}
	
	}

	private void Draw_LoadImage (PopupImageTemplate imageTemplate)
	{
	}

	private void Draw_Box (PopupImageTemplate imageTemplate)
	{
	
		// The box is scaled from the popup and centred on (x, y) in popup fractions. For example,
		// scales of 0.5 and a centre of (0.5, 0.5) in a 500x320 popup at (250, 240) give a 250x160
		// box at (375, 320).
		float width = popupRect.width * imageTemplate.widthScale;
		float height = popupRect.height * imageTemplate.heightScale;
		float elementX = popupRect.x + imageTemplate.x * popupRect.width - width / 2.0f;
		float elementY = popupRect.y + imageTemplate.y * popupRect.height - height / 2.0f;
		GUI.Box (new Rect (elementX, elementY, width, height), string.Empty);
	}

	//Close Button
	private void Draw_CloseButton ()
	{
	
		// Uses the absolute buttonCloseRect from Init_Rects. A click goes through Disable_Popup,
		// which also raises OnPopupDisabledEvent.
		if (is_buttonClose_disable) {
			return;
		}
	
		if (GUI.Button (buttonCloseRect, string.Empty, gStyleButtonClose)) {
			Disable_Popup ();
		}
	}

	/// <summary>
	/// GUI.Window callback; all popup drawing happens inside this window.
	/// </summary>
	private void OnWindow (int windowId)
	{
		Draw_GUILayer_Range ();
	}

	/// <summary>
	/// Strings of one message layout group. The constructor seeds the list with the first string,
	/// so no group in popupGuiMessagesList starts empty.
	/// </summary>
	private class PopupGuiMessages
	{
		public List<string> messages = new List<string> ();
		public PopupGuiMessages (string message)
		{
			messages.Add (message);
		}
	}
}
