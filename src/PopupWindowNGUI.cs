/*
 * Shows popups with NGUI by loading prefabs from Resources under "GUI/Popups/" plus the popup
 * name. EnablePopup and Disable_Popup only set pending flags, and the work runs in the next
 * LateUpdate. There the old instance is torn down, and the prefab is loaded or taken from the
 * cache, parented under the 2D UI camera and filled from the options. Text options set matching
 * labels. Button options wire matching colliders to OnClick_PopupButton, which calls the option's
 * HandleEvent. popPeices holds the live root, buttons and labels, and its Clear resets them before
 * each show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Popup_Window.Options;
using UnityEngine;

public class PopupWindowNGUI : MonoBehaviour, CloseablePopupWindow, PopupWindowGUI
{
    private const string POPUP_RESOURCES_PREFIX_PATH = "GUI/Popups/";

    public List<Popup> PopupsToCache;

    /// <summary>
    /// Filled on first load, only for ids listed in PopupsToCache, and the prefabs are kept across
    /// shows.
    /// </summary>
    private Dictionary<Popup, GameObject> CachedPopups = new Dictionary<Popup, GameObject>();

	public PopupPeices popPeices;
    private Popup popupIdToEnable;
    private PopupOption[] optionsToEnable;

    private GameObject currentLoadedPopup;

    /// <summary>
    /// A later EnablePopup or Disable_Popup call in the same frame clears the other flag, so only
    /// the last request of the frame takes effect.
    /// </summary>
    private bool pendingDisable;
    private bool pendingEnable;
    private Popup currentPopupId;

	public void Start ()
	{
	}
	
	private void LateUpdate()
	{
		if (pendingDisable)
		{
			pendingDisable = false;
			popPeices.Clear();
			Destroy(currentLoadedPopup);
            // Skipped for cached popups, whose prefab the dictionary still holds.
            if(!PopupsToCache.Contains(currentPopupId))
                Resources.UnloadUnusedAssets();
		    currentLoadedPopup = null;
		}
		if (pendingEnable)
		{
			pendingEnable = false;
            popPeices.Clear();

		    // The enum name is the asset name; for example, an id named Options loads
		    // "GUI/Popups/Options".
		    var path = POPUP_RESOURCES_PREFIX_PATH + popupIdToEnable.ToString();

            GameObject prefab;

            if (CachedPopups.ContainsKey(popupIdToEnable))
                prefab = CachedPopups[popupIdToEnable];
            else
            {
                prefab = (GameObject)Resources.Load(path, typeof(GameObject));
                if(PopupsToCache.Contains(popupIdToEnable))
                    CachedPopups[popupIdToEnable] = prefab;
            }

		    currentPopupId = popupIdToEnable;

            currentLoadedPopup = (GameObject)Instantiate(prefab);
            Debug.Log("Attempting to load popup: " + path + " found prefab? : " + (currentLoadedPopup != null));
            // Also sets the layer to "GUI", activates the tree and points every UIAnchor,
            // including inactive ones, at the UI camera.
            popPeices.goRoot = AttachPopupToUICamera(popupIdToEnable.ToString(), currentLoadedPopup);
		    ProcessOptions(optionsToEnable);
		}
	}
	
	public void EnablePopup(Popup popupId, params PopupOption[] options)
	{
		pendingDisable = false;
		pendingEnable = true;
		popupIdToEnable = popupId;
		optionsToEnable = options;
	}
	
	public void Disable_Popup()
	{
		pendingEnable = false;
		pendingDisable = true;
	}
	
	private UICamera Locate2DCamera()
	{
		var uiroot2dGO = GameObject.Find("UI Root (2D)/Camera");
		var output = uiroot2dGO.GetComponent<UICamera>();
		return output;
	}
	
	private GameObject AttachPopupToUICamera(string name, GameObject popupInstance)
	{
		var ui2DCamera = Locate2DCamera();
		popPeices.goRoot = popupInstance;
	    popPeices.goRoot.transform.parent = ui2DCamera.transform;
		popPeices.goRoot.name = name;
		popPeices.goRoot.layer = LayerMask.NameToLayer("GUI");
		popPeices.goRoot.SetActiveRecursively(true);

		var camera = ui2DCamera.gameObject.GetComponent<Camera>();
		var uiAnchors = popPeices.goRoot.GetComponentsInChildren<UIAnchor>(true);
		foreach(var anc in uiAnchors)
		{
			anc.uiCamera = camera;
		}
		
		return popPeices.goRoot;
	}

	/// <summary>
	/// Options are applied in array order, and options of any other type are ignored.
	/// </summary>
	private void ProcessOptions(PopupOption[] options)
	{
		foreach(var o in options)
		{
			if(o is TextOption)
				ProcessTextOption(o as TextOption);
			else if(o is ButtonOption)
				ProcessButtonOption(o as ButtonOption);
		}	
	}
	
	private void ProcessButtonOption(ButtonOption bo)
	{
		try
		{
			Debug.Log(bo.Id.ToString());
			var allCollidersFound = popPeices.goRoot.GetComponentsInChildren<Collider>();
			// Buttons are found by a collider name equal to the option id's name, and the first
			// match wins.
			var colliderFound = allCollidersFound.FirstOrDefault(v => v.name == bo.Id.ToString());
			if(colliderFound == null)
			{
				Debug.LogError("Processing Popup Option, Could not find correct button");
				return;
			}
			
			AttachButtonHandler(colliderFound, bo);
		}
		catch(Exception ex)
		{
			Debug.LogError("Processing button options error: " + ex);
		}				
	}
	
	private void AttachButtonHandler(Collider collider, ButtonOption buttonOption)
	{
		var newButton = new NGUIButton();
		newButton.objectWithCollider = collider.gameObject;
		UIEventListener.Get(newButton.objectWithCollider).onClick += OnClick_PopupButton;
		newButton.buttonOption = buttonOption;
        if (buttonOption.ButtonText != null)
            collider.gameObject.GetComponentInChildren<UILabel>().text = buttonOption.ButtonText;
		popPeices.listButtons.Add(newButton);
	}
	
	private void ProcessTextOption(TextOption to)
	{
		Debug.Log("-- Process text option: " + to.Id.ToString());
		var uiLabels = popPeices.goRoot.GetComponentsInChildren<UILabel>();
		var sizeOfLabelsBeforeUpdates = popPeices.listLabels.Count;
		foreach(var uiLabel in uiLabels)
		{
			if(uiLabel.name == to.Id.ToString())
			{
				popPeices.listLabels.Add(uiLabel);
				uiLabel.text = to.Value;
				break;
			}
		}
		
		// A label is counted only when its name matches, so an id with no matching label is only
		// logged.
		if(sizeOfLabelsBeforeUpdates == popPeices.listLabels.Count)
		{
			Debug.LogError("Processing Popup Option, Could not find correct label");
		}
	}
	
	public void OnClick_PopupButton(GameObject go)
	{
		// Matches the clicked object by name, so when two entries share a collider name, a click
		// on either runs the first entry's option.
		var tempArray = popPeices.listButtons.ToArray();
		for (var counter = 0; counter < tempArray.Length; counter++)
		{
			if (go.name != tempArray[counter].objectWithCollider.name) continue;

            popPeices.listButtons[counter].buttonOption.HandleEvent();
			break;
		}
	}
	
	[Serializable]
	public class NGUIButton
	{
		public GameObject objectWithCollider;
		public ButtonOption buttonOption;
	}
	
	[Serializable]
	public class PopupPeices
	{
		public GameObject goRoot;
		public List<NGUIButton> listButtons;
		public List<UILabel> listLabels;
		
		/// <summary>
		/// Destroys the root immediately and creates the lists if serialization left them null, so
		/// later Add calls have a list to add to.
		/// </summary>
		internal void Clear()
		{
			if(goRoot != null)
				DestroyImmediate(goRoot);
			goRoot = null;
			if(listButtons == null)
				listButtons = new List<NGUIButton>();
			if(listLabels == null)
				listLabels = new List<UILabel>();
			
			listButtons.Clear();
			listLabels.Clear();
		}
	}
}
