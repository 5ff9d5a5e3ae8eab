/*
 * Drives the NGUI class tree screen. The Save, Reset and Undo buttons forward to the shared class
 * tree manager, the class points label is refreshed every quarter second, and Escape reverts
 * pending changes. The screen also shows a per-class unlock confirmation popup, routes its YES and
 * NO buttons to one stored callback, and tears the popup down after the first answer. Button
 * handlers are attached in Start and detached in OnDestroy.
 */
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades;
using CalvoTra.DuelingBlades.ClassTree;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.DuelingBlades.GUIUtility;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.UnityCommons.Util.Loading;
using UnityEngine;
using System;

/// <summary>
/// NGUI class tree controls.
/// </summary>
[ExecuteInEditMode]
public class ClassTreeNGUI : ClassTreeGUI {
	
    #region Inner Classes
	
    /// <summary>
    /// Serializable so the buttons and label can be assigned in the inspector. Start and Update
    /// dereference them, so an unassigned entry throws there.
    /// </summary>
    [Serializable]
    public class ClassTreeElements {
        public UIButton ButtonSave;
        public UIButton ButtonUndo;
        public UIButton ButtonReset;
        public UILabel ClassTreePoints;
    }

    #endregion Inner Classes
	
    #region Constants

    /// <summary>
    /// The class enum name is appended to this path. For example, NOVICE loads the Resources prefab
    /// "Prefabs/ClassTree/CLASS_NOVICE".
    /// </summary>
    private const string PATH_TO_CLASS_POPUP = "Prefabs/ClassTree/CLASS_";
	
    /// <summary>
    /// Names of the popup's child objects that act as confirm and cancel. The prefab must contain
    /// both, or FindChild returns null and the handler wiring throws.
    /// </summary>
    private const string POPUP_CONFIRMATION_OBJECT_NAME = "YES";
    private const string POPUP_CANCEL_OBJECT_NAME = "NO";
    private const float CHECK_CP_CHANGE_TIME = 0.25f;
    #endregion

    #region Fields And Auto Properties

    public ClassTreeElements ClassTreeObjects;
	
    private readonly ClassTreeManager classTreeManager = DuelingBladesInjector.ClassTreeManager;
    private readonly ILoadLevelUtil loadLevelUtil = DuelingBladesInjector.ILoadLevelUtil;
    private readonly PlatformService platformService = DuelingBladesInjector.PlatformService;
    private readonly IServerConnectionService serverConnectionService = DuelingBladesInjector.IServerConnectionService;
    private readonly PopupService popupService = DuelingBladesInjector.PopupService;
    private readonly GUIStateService guiStateService = DuelingBladesInjector.GUIStateService;

    /// <summary>
    /// Callback from the current ShowPlayerClassPopup caller. DestroyClassPopup clears it, so it is
    /// called once per answered popup.
    /// </summary>
    private Action<bool> OnConfirmationPopupResponseHandler;
    private GameObject activeUnlockClassPopupObject;

    /// <summary>
    /// Accumulates frame time. After more than 0.25 seconds the label is refreshed and the counter
    /// restarts; at 60 fps that is roughly every 16th frame.
    /// </summary>
    private float timeSinceLastUpdate;

    #endregion

    #region Methods 

    
	
    private void Start() {
		RegisterButtonEvents();
    }

    /// <summary>
    /// A failure while detaching is logged as a warning instead of escaping OnDestroy.
    /// </summary>
    private void OnDestroy() {
        try {
            UnregisterButtonEvents ();
        }catch(Exception e){ Debug.LogWarning("Error detaching class tree buttons event listeners: " + e); }
    }
		
    private void Update() {
		timeSinceLastUpdate += Time.deltaTime;
		if(timeSinceLastUpdate > CHECK_CP_CHANGE_TIME) {
			ClassTreeObjects.ClassTreePoints.text =  "" + classTreeManager.DisplayedClassPoints; 
			timeSinceLastUpdate = 0f;
		}
		CheckEscapeButtonHit();
    }
	
    private void CheckEscapeButtonHit() {
		if  (!popupService.IsDisplayingPopup()
			&& Input.GetKeyDown(KeyCode.Escape)
			&& !guiStateService.IsTutorialActive) { 
            // Cancels an open unlock popup, so the confirmation handler receives a negative answer.
            if(activeUnlockClassPopupObject != null) { OnCancelClassUnlock(null); }
            // Pending tree changes are reverted whether or not an unlock popup was open.
            classTreeManager.RevertChanges();
		}
    }

    private void RegisterButtonEvents() {
        UIEventListener.Get(ClassTreeObjects.ButtonSave.gameObject).onClick += OnSaveClassTree;
        UIEventListener.Get(ClassTreeObjects.ButtonReset.gameObject).onClick += OnResetClassTree;
        UIEventListener.Get(ClassTreeObjects.ButtonUndo.gameObject).onClick += OnUndoClassTreeChanges;
    }

    private void UnregisterButtonEvents() {
        UIEventListener.Get(ClassTreeObjects.ButtonSave.gameObject).onClick -= OnSaveClassTree;
        UIEventListener.Get(ClassTreeObjects.ButtonReset.gameObject).onClick -= OnResetClassTree;
        UIEventListener.Get(ClassTreeObjects.ButtonUndo.gameObject).onClick -= OnUndoClassTreeChanges;
    }
	
    private void OnSaveClassTree(GameObject buttonObject) {
		classTreeManager.SaveClassTree();
    }

    private void OnResetClassTree(GameObject buttonObject) {
		classTreeManager.ResetClassTree();
    }

    private void OnUndoClassTreeChanges(GameObject buttonObject) {
		classTreeManager.RevertChanges();
    }
	
    private void OnConfirmClassUnlock(GameObject buttonObject) {
        // The callback runs before DestroyClassPopup, because that method clears it.
        OnConfirmationPopupResponseHandler(true);
        DestroyClassPopup();
    }
	
    private void OnCancelClassUnlock(GameObject buttonObject) {
        OnConfirmationPopupResponseHandler(false);
        DestroyClassPopup();
    }

    /// <summary>
    /// Detaches both child handlers before destroying the popup. Both references are then nulled,
    /// so a later Escape does not try to cancel a popup that is gone.
    /// </summary>
    private void DestroyClassPopup() {
        UIEventListener.Get(activeUnlockClassPopupObject.transform.FindChild(POPUP_CONFIRMATION_OBJECT_NAME).gameObject).onClick -= OnConfirmClassUnlock;                                   
        UIEventListener.Get(activeUnlockClassPopupObject.transform.FindChild (POPUP_CANCEL_OBJECT_NAME).gameObject).onClick -= OnCancelClassUnlock;   

        Destroy(activeUnlockClassPopupObject);
        activeUnlockClassPopupObject = null;
        OnConfirmationPopupResponseHandler = null;
    }
	
    public override void ShowPlayerClassPopup(PlayerClass playerClass, Action<bool> onConfirmationMethod) { 
        OnConfirmationPopupResponseHandler = onConfirmationMethod;
		// The popup is spawned at 10000 on each axis and then parented under the UI root camera
		// object, which is found through a PlayMaker global.
		activeUnlockClassPopupObject = (GameObject) Instantiate(Resources.Load(PATH_TO_CLASS_POPUP + playerClass, typeof(GameObject)), new Vector3(10000f,10000f,10000f), Quaternion.identity);
		GameObject uiRoot = PlayMakerGlobals.Instance.Variables.GetFsmGameObject ("UIRootCamera").Value;
		activeUnlockClassPopupObject.transform.parent = uiRoot.transform;
		// Setting transform.parent keeps world scale, so the local scale is reset to 1 after
		// reparenting.
		activeUnlockClassPopupObject.transform.localScale = new Vector3(1f,1f,1f);
		activeUnlockClassPopupObject.GetComponent<UIAnchor>().uiCamera = uiRoot.camera;
		
        UIEventListener.Get(activeUnlockClassPopupObject.transform.FindChild(POPUP_CONFIRMATION_OBJECT_NAME).gameObject).onClick += OnConfirmClassUnlock;                                   
        UIEventListener.Get(activeUnlockClassPopupObject.transform.FindChild (POPUP_CANCEL_OBJECT_NAME).gameObject).onClick += OnCancelClassUnlock;
    }

    #endregion 
}
