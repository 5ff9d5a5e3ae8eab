/*
 * Loading bar built with NGUI. enableLoadingBar starts a coroutine that, at end of frame, creates
 * the bar from a prefab under a UI camera if none exists yet. The bar is kept across scene loads.
 * setProgress always stores the fill and message, and pushes them to the sprite and label only
 * once those exist.
 */
using CalvoTra.UnityCommons.Util;
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]

public class LoadingBarNGUI : LoadingBarGUI
{
	public static string LOADING_BAR_NAME = "Anchor_LoadingBar";

	public float currBarScale;
	public string LoadingBarMessage = "No Message Set!";
	private string loadBarName = string.Empty;
	public GameObject goLoadingBarPrefab;
	public GameObject goLoadingBarRoot;
	public UIFilledSprite sprLoadingBar;
	public UILabel lblLoadingBarText;

	void Start()
	{
	}

	IEnumerator CreateLoadingBar()
	{
		// Waits until the end of the frame before building the bar.
		yield return new WaitForEndOfFrame();				 
		if(goLoadingBarRoot == null)
		{
			GameObject defaultParentObject = GameObject.Find("Loading_Scene_GUI");
			// Uses the UICamera under "Loading_Scene_GUI" if that object exists, otherwise the
			// camera from NGuiUtil.
			UICamera cam = defaultParentObject == null ? NGuiUtil.GetCameraNGUI() : defaultParentObject.GetComponentInChildren<UICamera>();
			goLoadingBarRoot = NGUITools.AddChild(cam.gameObject, goLoadingBarPrefab);
			// Keeps the bar alive across scene loads.
			DontDestroyOnLoad(goLoadingBarRoot);
			goLoadingBarRoot.name = LOADING_BAR_NAME;

			goLoadingBarRoot.GetComponent<UIAnchor>().uiCamera  = cam.gameObject.GetComponent<Camera>();
			goLoadingBarRoot.transform.localScale = new Vector3(2, 2, 1);

			sprLoadingBar = goLoadingBarRoot.GetComponentInChildren<UIFilledSprite>();
			lblLoadingBarText = goLoadingBarRoot.GetComponentInChildren<UILabel>();

			// Applies any progress stored before the sprite and label existed.
			UpdateBar();
		}
	}

	public override void enableLoadingBar(string loadBarName)
	{
		this.loadBarName = loadBarName;
		StartCoroutine(CreateLoadingBar());
		// Runs before the coroutine builds the bar, so on first use it only stores values, which
		// UpdateBar applies later.
		setProgress(0);
	}

	public override void setProgress(int progress)
	{
		// A progress of 45 gives a fill of 0.45 and the message "name: 45%".
		currBarScale = progress / 100f;
		LoadingBarMessage = this.loadBarName + ": " + progress + "%";
		//update Bar
		if(sprLoadingBar != null)
		{
			UpdateBar();
		}
	}

	private void UpdateBar() {
		sprLoadingBar.fillAmount = currBarScale;
		lblLoadingBarText.text = LoadingBarMessage;
	}

	public override void HideLoadingBar()
	{
		// After Destroy, Unity's null check treats the root as null, so the next enable builds a
		// fresh bar.
		Destroy(goLoadingBarRoot);
		loadBarName = null;
	}
}
