/*
 * Shows the ranking window, which has the player's own rank row and a leaderboard for one of three
 * tabs: friends, world or weekly. Opening the window asks RankService for the player's rank and
 * for the first page of the current tab's leaderboard. The results come back through events
 * subscribed in Start, which fill the rank row and rebuild the tab's grid. Two downloading flags
 * block tab switches until the responses have been handled, and each switch requests the new tab's
 * page again.
 */
using System;
using UnityEngine;
using CalvoTra.DuelingBlades;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Rank;
using CalvoTra.DuelingBlades.Rank.PacketData;

public class RankingWindowNGuiController : MonoBehaviour {

	[Serializable]
	public class MyRank{
		public UILabel myRank;
		public UILabel myName;
		public UILabel myBp;
        public UILabel myLevel;
		public UILabel myWinPerc;
	}
	
	[Serializable]
	public class Tab{
		public UIButton button;
		public UIGrid grid;
		public UIDraggableCamera camera;
		/// <summary>
		/// Lets the first response for a tab build its grid even when the service reports no data
		/// change. After that, only updated data rebuilds the grid.
		/// </summary>
		internal bool leaderboardInitialized = false;
	}
	
	[Serializable]
	public class Tabs{
		public Tab friendsTab;
		public Tab worldTab;
		public Tab weeklyTab;
	}
	
	[Serializable]
	public class RankingWindow{
		public GameObject goRoot;
		public UIButton btnExit;		
		public Tabs tabs;		
		public MyRank myRank;
	}	

	public RankingWindow guiReferences;
	
	public LeaderBoardEntry leaderBoardEntryPrefab;
	
	private PlayerRankInfo playerRankInfo;
	private RankInfoType currentRankType;

	/// <summary>
	/// Page size for every leaderboard request. Requests always start at offset 0.
	/// </summary>
	public int numberOfEntries = 100;
	
	private RankService rankService = DuelingBladesInjector.RankService;
	private CharactersDataContainer charactersDataContainer = DuelingBladesInjector.CharactersDataContainer;
	
	/// <summary>
	/// Both flags start true, so tab clicks are ignored until the window has been shown and its
	/// responses have been handled.
	/// </summary>
	private bool downloadingRank = true;
	private bool downloadingLeaderboard = true;
	
	void Start(){
		SetButtonEventHooks();
		rankService.OnReceivedPlayerRankInfo += UpdatePlayerInfo;
		rankService.OnReceivedLeaderboardInfo += OnReceivedLeaderboardInfo;
	}
	
	void OnDestroy(){
		try{
			UIEventListener.Get(guiReferences.btnExit.gameObject).onClick -= OnClick_Ranking_Exit;
			UIEventListener.Get(guiReferences.tabs.friendsTab.button.gameObject).onClick -= OnClick_Tab_Friends;
			UIEventListener.Get(guiReferences.tabs.worldTab.button.gameObject).onClick -= OnClick_Tab_World;
			UIEventListener.Get(guiReferences.tabs.weeklyTab.button.gameObject).onClick -= OnClick_Tab_Weekly;
			rankService.OnReceivedPlayerRankInfo -= UpdatePlayerInfo;
			rankService.OnReceivedLeaderboardInfo -= OnReceivedLeaderboardInfo;
		}catch(Exception e){
			Debug.LogWarning("Failed to detach UI events, must be shuting down game?" + e);
		}		
	}
	
	private void SetButtonEventHooks(){
	     UIEventListener.Get(guiReferences.btnExit.gameObject).onClick += OnClick_Ranking_Exit;
	     UIEventListener.Get(guiReferences.tabs.friendsTab.button.gameObject).onClick += OnClick_Tab_Friends;
	     UIEventListener.Get(guiReferences.tabs.worldTab.button.gameObject).onClick += OnClick_Tab_World;
	     UIEventListener.Get(guiReferences.tabs.weeklyTab.button.gameObject).onClick += OnClick_Tab_Weekly;
	}
	
	public void ShowRankingWindow(){
		// Each flag takes the request's return value, so a request that returns false does not
		// block tab switching.
		downloadingRank = rankService.RequestPlayerRankInfo();
		downloadingLeaderboard = rankService.RequestLeaderboardPage(currentRankType, 0, numberOfEntries);
		guiReferences.goRoot.SetActiveRecursively(true);
		
		DisableOtherTabs(currentRankType);
	}
	
	public void CloseRankingWindow(){
		guiReferences.goRoot.SetActiveRecursively(false);
	}
	
	private void OnClick_Tab_Friends(GameObject go){
		SwitchTab(RankInfoType.FRIENDS);
	}
	
	private void OnClick_Tab_World(GameObject go){
		SwitchTab(RankInfoType.WORLD);
	}	
	
	private void OnClick_Tab_Weekly(GameObject go){
		SwitchTab(RankInfoType.WEEKLY);
	}
	
	private void OnClick_Ranking_Exit(GameObject go){
		CloseRankingWindow();
	}
	
	private void SwitchTab(RankInfoType newRank){
		// Tab switches are ignored while either response is still pending.
		if(downloadingRank || downloadingLeaderboard){
			return;
		}
		
		if(currentRankType != newRank){
			RankInfoType prevSelectedTabType = currentRankType;
			currentRankType = newRank;
			
			var newSelectedTab = GetTab(newRank);
			var col = newSelectedTab.camera;
			col.active = true;
			
			var prevSelectedTab = GetTab(prevSelectedTabType);
			var oldCol = prevSelectedTab.camera;
			oldCol.active = false;
			
			UpdateAll();
		}
	}
	
	/// <summary>
	/// Returns null for any value other than the three tab types.
	/// </summary>
	private Tab GetTab(RankInfoType type){
		switch(type){
		case RankInfoType.FRIENDS:
			return guiReferences.tabs.friendsTab;
		case RankInfoType.WEEKLY:
			return guiReferences.tabs.weeklyTab;
		case RankInfoType.WORLD:
			return guiReferences.tabs.worldTab;
		default:
			return null;
		}
	}
	
	private void DisableOtherTabs(RankInfoType type){
		if(type != RankInfoType.FRIENDS){
			guiReferences.tabs.friendsTab.camera.active = false;
		}
		
		if(type != RankInfoType.WORLD){
			guiReferences.tabs.worldTab.camera.active = false;
		}
		
		if(type != RankInfoType.WEEKLY){
			guiReferences.tabs.weeklyTab.camera.active = false;
		}
		
		
	}
	
	private void UpdatePlayerInfo(PlayerRankInfo playerRankInfo, bool dataUpdated){
		// Stored before the row is refreshed because GetMyRank reads this field.
		this.playerRankInfo = playerRankInfo;		
		UpdateMyRankWindow();
		downloadingRank = false;
	}
	
	private void OnReceivedLeaderboardInfo(TopRankInfo[] topRankInfos, bool dataUpdated){
		// The response is applied to whichever tab is selected when it arrives.
		var activeTab = GetTab(currentRankType);
		if(dataUpdated || !activeTab.leaderboardInitialized){
			activeTab.leaderboardInitialized = true;
			var grid = activeTab.grid;
			
			// Destroy is deferred to the end of the frame, and DetachChildren then takes the old
			// entries off the grid so Reposition lays out only the new ones.
			for(int i = 0; i < grid.transform.childCount; i++){
				var child = grid.transform.GetChild(i);
				Destroy(child.gameObject);
			}			
			
			grid.transform.DetachChildren();
			
			foreach(var topRankInfo in topRankInfos){
				
				var go = (GameObject)GameObject.Instantiate(leaderBoardEntryPrefab.gameObject);
				go.transform.parent = grid.transform;
				go.GetComponent<LeaderBoardEntry>().SetValues(topRankInfo);
				go.GetComponent<ItemDraggableScript>().draggableCamera = activeTab.camera;
			}
			
			grid.Reposition();
			// Cleared only inside this branch, so tab switching stays blocked until a response
			// rebuilds a grid.
			downloadingLeaderboard = false;
		}
	}
	
	private void UpdateAll(){
		// Refreshes the rank row for the new tab type right away, using the last stored
		// PlayerRankInfo, and then requests that tab's leaderboard.
		UpdateMyRankWindow();
		downloadingLeaderboard = rankService.RequestLeaderboardPage(currentRankType, 0, numberOfEntries);
	}
	
	private void UpdateMyRankWindow(){
		var mainPlayer = charactersDataContainer.ActivePlayer;
		var mainPlayerData = mainPlayer.PlayerCommonData;
		
        guiReferences.myRank.myRank.text = GetMyRank();
		guiReferences.myRank.myName.text = mainPlayerData.Name;	
		guiReferences.myRank.myBp.text = mainPlayerData.Bp.ToString();	
        guiReferences.myRank.myLevel.text = mainPlayerData.Level.ToString();
		guiReferences.myRank.myWinPerc.text = mainPlayer.BattleStats.WinPercent.ToString();	
	}

	/// <summary>
	/// Picks the rank that matches the selected tab from the stored PlayerRankInfo. For example,
	/// WEEKLY uses WeekRank. Any other value gives an empty string.
	/// </summary>
	private string GetMyRank(){
		switch(currentRankType){
		case RankInfoType.FRIENDS:
			return playerRankInfo.FriendsRank.ToString();
		case RankInfoType.WEEKLY:
			return playerRankInfo.WeekRank.ToString();
		case RankInfoType.WORLD:
			return playerRankInfo.WorldRank.ToString();
		default:
			return string.Empty;
		}
	}
}
