/*
 * Finds a PopupWindowBodyGUI_02 on the same GameObject once, draws it on request, and forwards
 * exit requests to a MainMenuMgr set beforehand.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode()]
public class PopupWindowMenuMgr_02 : MonoBehaviour {
	
	//	-- The background Window object
	private PopupWindowBodyGUI_02 popupWindow;
	
	//	-- Parent Mgr
	private MainMenuMgr parentMgr;
	
	//	-- Initialized?
	private bool is_initialized = false;
	
	//	-- Debug OnGUI?
	public bool debugOnGUI = false;

		
	public virtual void Start ()
	{
		if(is_initialized) return;
		
		popupWindow = GetComponent<PopupWindowBodyGUI_02>();
		
		is_initialized = true;
	}

	public virtual void Set_ParentMgr(object parentMgr)
	{
		// The cast throws if the argument is not a MainMenuMgr.
		this.parentMgr = (MainMenuMgr)parentMgr;
	}
	
	
	public virtual void DrawGUI()
	{
		Start();
		popupWindow.DrawGUI();
	}
	
	
	public virtual void PopupWindow_Exit()
	{
		parentMgr.PopupWindow_Exit();
	}
}
