/*
 * Shows the active player's missions in an NGUI window with two tabs, one for missions in progress
 * and one for completed missions. Opening the window announces each new mission in a popup, clears
 * its new flag and notifies the server. It then shows the root object, hides the scroll camera of
 * the unselected tab and rebuilds the selected tab's list. Button hooks are attached from
 * ShowMissionsWindow and removed in OnDestroy. Switching tabs swaps which camera is active and
 * rebuilds the list from the player's mission data each time.
 */
using UnityEngine;
using System;
using CalvoTra.DuelingBlades;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Missions;
using CalvoTra.Duelingblades.Network;

public class MissionsWindowNGuiController : MonoBehaviour {
	
	/// <summary>
	/// Inspector-assigned widgets for one tab: the button that selects it, the grid that holds its
	/// entries and the camera that scrolls them.
	/// </summary>
	[Serializable]
	public class Tab{
		public UIButton button;
		public UIGrid grid;
		public UIDraggableCamera camera;
	}
	
	[Serializable]
	public class Tabs{
		public Tab currentTab;
		public Tab completedTab;
	}
	
	[Serializable]
	public class MissionsWindow{
		public GameObject goRoot;
		public UIButton btnExit;		
		public Tabs tabs;
	}	

	private CharactersDataContainer charactersDataContainer = DuelingBladesInjector.CharactersDataContainer;
	private bool initialized = false;
	
	public MissionsWindow guiReferences;
	
	public MissionListEntry missionListEntryPrefab;
		
	private MissionTabType currentMissionType;
	private CalvoTra.DuelingBlades.Popup_Window.PopupService popupService = DuelingBladesInjector.PopupService;
	private IServerConnectionService serverConnectionService = DuelingBladesInjector.IServerConnectionService;

	private void Initialize(){
		SetButtonEventHooks();
	}
	
	void OnDestroy(){
		// Any exception raised while detaching is logged as a warning and not rethrown.
		try{	
			UIEventListener.Get(guiReferences.btnExit.gameObject).onClick -= OnClick_Missions_Exit;
			UIEventListener.Get(guiReferences.tabs.currentTab.button.gameObject).onClick -= OnClick_CurrentMissions_Tab;
			UIEventListener.Get(guiReferences.tabs.completedTab.button.gameObject).onClick -= OnClick_CompletedMissions_Tab;
		}catch(System.Exception){
			Debug.LogWarning("Error remove mission windows' UI events (Probably shutting off app)");
		}		
	}
	
	private void SetButtonEventHooks(){
	     UIEventListener.Get(guiReferences.btnExit.gameObject).onClick += OnClick_Missions_Exit;
		 UIEventListener.Get(guiReferences.tabs.currentTab.button.gameObject).onClick += OnClick_CurrentMissions_Tab;
		 UIEventListener.Get(guiReferences.tabs.completedTab.button.gameObject).onClick += OnClick_CompletedMissions_Tab;
	}

	public void ShowMissionsWindow(){
		if(!initialized){
			Initialize();
		}

		var missions = charactersDataContainer.ActivePlayer.PlayerMissions;
		var newMissions = missions.GetNewMissions();

		// Each new mission gets its own popup and then has its new flag cleared through UnsetNew.
		foreach(var mission in newMissions){
			popupService.DisplayNewMission(mission.MissionTemplate);
			mission.UnsetNew();
		}

		// Called on every open, even when no mission was new.
		serverConnectionService.SendViewedNewMissions();
		
		guiReferences.goRoot.SetActiveRecursively(true);
		// Only the cameras of unselected tabs are turned off. The selected tab's camera keeps
		// whatever state it already has.
		DisableOtherTabs(currentMissionType);
		UpdateTabElements();
	}
	
	public void CloseMissionsWindow(){
		guiReferences.goRoot.SetActiveRecursively(false);
	}
	
	private void OnClick_Missions_Exit(GameObject go){
		CloseMissionsWindow();
	}
	
	private void OnClick_CurrentMissions_Tab(GameObject go){
		SwitchTab(MissionTabType.CURRENT);
	}
	
	private void OnClick_CompletedMissions_Tab(GameObject go){
		SwitchTab(MissionTabType.COMPLETED);
	}
	
	private void SwitchTab(MissionTabType newTabType){
		// Choosing the tab that is already selected does nothing, so its list is not rebuilt.
		if(currentMissionType != newTabType){
			MissionTabType prevSelectedTabType = currentMissionType;
			currentMissionType = newTabType;
			
			var newSelectedTab = GetTab(newTabType);
			var col = newSelectedTab.camera;
			col.active = true;
			
			var prevSelectedTab = GetTab(prevSelectedTabType);
			var oldCol = prevSelectedTab.camera;
			oldCol.active = false;
			
			UpdateTabElements();
		}
	}
	
	/// <summary>
	/// Returns null for any value other than CURRENT or COMPLETED. Callers dereference the result
	/// right away, so only those two values may be passed.
	/// </summary>
	private Tab GetTab(MissionTabType type){
		switch(type){
		case MissionTabType.CURRENT:
			return guiReferences.tabs.currentTab;
		
		case MissionTabType.COMPLETED:
			return guiReferences.tabs.completedTab;
		default:
			return null;
		}
	}
	
	private void DisableOtherTabs(MissionTabType type){
		if(!(type == MissionTabType.CURRENT)){
			guiReferences.tabs.currentTab.camera.active = false;
		}
		
		if(!(type == MissionTabType.COMPLETED)){
			guiReferences.tabs.completedTab.camera.active = false;
		}		
	}
	
	private void UpdateTabElements(){
		if(currentMissionType == MissionTabType.CURRENT){
			UpdateActiveMissionsTab();
		}
		else if(currentMissionType == MissionTabType.COMPLETED){
			UpdateCompletedMissionsTab();
		}
	}
	
	private void UpdateCompletedMissionsTab(){
		Tab tab = GetTab(MissionTabType.COMPLETED);
		var grid = tab.grid;

		// Destroy takes effect at the end of the frame, so childCount stays stable while this loop
		// runs.
		for(int i = 0; i< grid.transform.childCount; i++){
			var child = grid.transform.GetChild(i);	
			Destroy(child.gameObject);
		}		
		
		// Detaching takes the doomed children off the grid immediately, so Reposition lays out
		// only the new entries.
		grid.transform.DetachChildren();
		
		var missions = charactersDataContainer.ActivePlayer.PlayerMissions;
		var completedMissions = missions.CompletedMissions;
		foreach(var mission in completedMissions.Values){
			// Completed missions have no progress text.
			var progress = "";
			var go = (GameObject)GameObject.Instantiate(missionListEntryPrefab.gameObject);
			go.transform.parent = grid.transform;
			go.GetComponent<MissionListEntry>().SetValues(mission.MissionTemplate, progress);
			// Each entry is linked to its tab's camera, so dragging an entry scrolls that tab's
			// list.
			go.GetComponent<ItemDraggableScript>().draggableCamera = tab.camera;
		}
		
		grid.Reposition();
	}

	private void UpdateActiveMissionsTab(){
		Tab tab = GetTab(MissionTabType.CURRENT);
		var grid = tab.grid;

		for(int i = 0; i< grid.transform.childCount; i++){
			var child = grid.transform.GetChild(i);	
			Destroy(child.gameObject);
		}		
		
		grid.transform.DetachChildren();
		
		var missions = charactersDataContainer.ActivePlayer.PlayerMissions;
		var activeMissions = missions.GetActiveMissions();
		foreach(var mission in activeMissions){
			// The fraction complete is scaled to a whole percentage and truncated. For example,
			// 0.456 becomes 45.6, is cast to 45 and is shown as "45%".
			var progress = (int)(mission.GetPercentComplete()*100) + "%";
			var go = (GameObject)GameObject.Instantiate(missionListEntryPrefab.gameObject);
			go.transform.parent = grid.transform;
			go.GetComponent<MissionListEntry>().SetValues(mission.MissionTemplate, progress);
			go.GetComponent<ItemDraggableScript>().draggableCamera = tab.camera;
		}
		
		grid.Reposition();
	}
}
