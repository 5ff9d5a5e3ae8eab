/*
 * Draws a headquarters menu with Unity's immediate-mode GUI: a small icon showing the new-mission
 * count, and, whenever DrawHeadQuarters is called, a framed window with option buttons, mission
 * tabs and mission detail pages. Start must run first, because it builds the page slider and the
 * objectives and rewards grid renderers that the mission views refill and reuse on every GUI pass.
 * Which view appears depends on SelectedOption, selectedTab and the two selected-item fields. A
 * clicked list item is stored, and its detail page replaces the list until Back clears it. Opening
 * the menu shows a popup for each new active mission once and reports this to the server.
 */
using System;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.MainMenu.gui;
using CalvoTra.DuelingBlades.MainMenu.gui.Missions;
using CalvoTra.DuelingBlades.Missions;
using CalvoTra.DuelingBlades.Missions.Rewards;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Tutorial.MainMenu;
using CalvoTra.Duelingblades.Network;
using CalvoTra.UnityCommons.Util;
using CalvoTra.UnityCommons.Util.Window;
using UnityEngine;
using CalvoTra.DuelingBlades.Injection;

[ExecuteInEditMode]
public class HeadQuartersGUI : MonoBehaviour
{

    /// <summary>
    /// The services are read from the injector's static members when the component is constructed.
    /// charactersDataContainer and missionSliderItemFactory are checked for null before use, so
    /// when one is missing the icon is hidden or the lists show their empty message.
    /// </summary>
    private CharactersDataContainer charactersDataContainer = DuelingBladesInjector.CharactersDataContainer;
    private MissionSliderItemFactory missionSliderItemFactory = DuelingBladesInjector.MissionSliderItemFactory;
    private PopupService popupService = DuelingBladesInjector.PopupService;
    private IServerConnectionService serverConnectionService = DuelingBladesInjector.IServerConnectionService;
     
    public GUISkin guiSkin;

    /// <summary>
    /// Each Vector4 layout field is read as a rectangle of x, y, width (z) and height (w).
    /// </summary>
    public Vector4 MissionWindowInfo;
    public Vector4 InitialTabInfo;
    public Vector4 ExitButtonInfo;
    
    public Vector4 InnerWindowInfo;
    public Vector4 HeadQuarterTextInfo;
    public Vector4 NoItemsMessage;
    
    public Vector4 MissionTitleInfo;
    public Vector4 MissionDescriptionInfo;

    public Vector4 InitialMissionObjectivesInfo;

    public Vector4 InnerRewardsInfo;
    public Vector4 RewardsTextInfo;
    public Vector4 InitialRewardListInfo;

    public Vector4 BackButtonInfo;

    public Vector4 CompletedMissionAmountInfo;


    private MissionsTab selectedTab = MissionsTab.Current;
    
	public WindowFrameGUI BaseFrameGUI;
	public WindowFrameGUI InnerWindowGUI;
	public WindowFrameGUI RewardsFrameGUI;
	public WindowFrameGUI TitleWindowGui;


	private PageWindow pageWindow = null;
	private WindowGridRenderer objectivesWindow;
	private WindowGridRenderer rewardsWindowRenderer;

	/// <summary>
	/// When one of these is non-null, its detail page replaces the mission list. The active item is
	/// checked first, and tabs ignore clicks while either one is set.
	/// </summary>
	private CompletedMissionWindowItem selectedCompletedMissionWindowItem;
	private ActiveMissionWindowItem selectedActiveMissionWindowItem;
	
	public float ViewItemsPadding = 15f; 
	public float ObjectivesItemsPadding = 15f; 
	public float RewardsPadding = 8f;

	public bool Test = false;

	public MissionPageInfo MissionPage;

	public LeaderboardGUI LeaderBoardGUI;

	public HeadQuartersOption SelectedOption = HeadQuartersOption.Missions;
	public HeadquartersOptionsInfo HeadQuartersOptionsInfo;

	public MissionMiniIcon MissionMiniIconInfo;
	public GameObject newMissionBounceObjectTemplate = null;
    
    /// <summary>
    /// Holds one bounce effect while new missions exist. It is destroyed once those missions have
    /// been shown as popups.
    /// </summary>
    private GameObject currentBounceObjectInstance = null;

    /// <summary>
    /// Set on every DrawHeadQuarters call and cleared only by closeWindow. While it is set, the
    /// mini icon is hidden.
    /// </summary>
    private bool isMenuActive = false;
    
    [Serializable]
    public class HeadquartersOptionsInfo
    {
    	public HeadquarterOptionInfo[] Options;
    	public Rect HeadQuarterBoxInfo;
    	public Rect CaptainSidImageInfo;
    	public Texture2D CaptainSidImage;
    }
    
    [Serializable]
    public class HeadquarterOptionInfo
    {
    	public HeadQuartersOption Option;
    	public Rect ButtonInfo;
	    public bool Locked = false;
    }

	public enum HeadQuartersOption
	{
		Missions,
		Ranking,
		Achievement,
	}

	[Serializable]
	public class MissionPageInfo
	{
		public Rect ViewItemsInfo;
		public GuiInfo LeftArrowInfo;
		public GuiInfo RightArrowInfo;
		public GuiInfo PageNumberInfo;
	}

	[Serializable]
	public class MissionMiniIcon
	{
		public Rect MiniIconInfo;
		public Rect MiniIconTextInfo;
		public string NewMissionMiniIconStyle;
		public string NewMissionCountStyle;
		public Vector2 BounceObjectSpawn;
	}
    
    void Start()
	{
		createSlider();
		createObjectiveWindow();
		createRewardsWindow();
		
		if( Test )
		{
			registerTestActiveMission();
		}
	}

	private void OnGUI()
	{
		// Depth 2 sets the order of this OnGUI pass relative to other GUI scripts that use a
		// different depth.
		GUI.skin = guiSkin;

		GUI.depth = 2;

		drawMiniIconInfo();
	}

	void drawMiniIconInfo()
	{
	    // The icon is drawn only while the menu itself is not being drawn, player data exists, and
	    // no object named MainMenuTutorial is in the scene. The scene search runs on every GUI
	    // pass.
	    if (!this.isMenuActive && this.charactersDataContainer != null && GameObject.Find("MainMenuTutorial") == null)
	    {
	        if (GUI.Button(MissionMiniIconInfo.MiniIconInfo, string.Empty, MissionMiniIconInfo.NewMissionMiniIconStyle))
	        {
	            // Sends the MMenu_Hq_Open message to components on this object and its ancestors.
	            this.SendMessageUpwards("MMenu_Hq_Open");
	        }
	        
	        int newMissions = charactersDataContainer.ActivePlayer.PlayerMissions.GetNewMissionCount();
	        
	        if( newMissions > 0 )
	        {
	        	GUI.Label(MissionMiniIconInfo.MiniIconTextInfo, newMissions.ToString(), MissionMiniIconInfo.NewMissionCountStyle);
	
	            // OnGUI runs several times per frame, so this null check keeps a single bounce
	            // instance instead of spawning one per call.
	            if (this.currentBounceObjectInstance == null)
	            {
	                this.currentBounceObjectInstance = (GameObject)Instantiate(this.newMissionBounceObjectTemplate);
	                PlayMakerFSM fsm = this.currentBounceObjectInstance.GetComponent<PlayMakerFSM>();
	
	                // Only the position comes from BounceObjectSpawn; the size is kept from the
	                // state machine's "Position" rect. For example, a spawn of (40, 12) with a
	                // 64x64 rect gives Rect(40, 12, 64, 64).
	                var rect = fsm.FsmVariables.GetFsmRect("Position");
	                rect.Value = new Rect(this.MissionMiniIconInfo.BounceObjectSpawn.x, this.MissionMiniIconInfo.BounceObjectSpawn.y, rect.Value.width, rect.Value.height);
	            }
	        }
	    }
	}
	
	/// <summary>
	/// Builds an in-memory mission with two objectives and XP and gold rewards, then selects it. As
	/// a result, the active-mission detail page is shown as soon as the menu opens.
	/// </summary>
	private void registerTestActiveMission()
	{	
		Dictionary<byte, Objective> thisObjectives = new Dictionary<byte, Objective>();
		thisObjectives[1] = new Objective( new ObjectiveTemplate( 1, "Defeat Boss", 1 ), 0);
		thisObjectives[2] = new Objective( new ObjectiveTemplate( 2, "Defeat Manny Twice!", 2 ), 1);
		
		selectedActiveMissionWindowItem = new SelectedWindowItemActive( null, 
			new Mission( 
				new MissionTemplate( 1, "TestName", "Test description you know this will be an awesome description.  yeah boi, lets check this out.  Come on... You got this.. NOW DO IT!", 1, null, null, new List<Reward>( new Reward[] { new XpReward( 200 ), new GoldReward( 5000 ) } ) ), 
			thisObjectives, true ) );
			
		
	}

	/// <summary>
	/// One objectives renderer serves both active and completed missions. Its Items are replaced
	/// before each Draw.
	/// </summary>
	private void createObjectiveWindow()
	{
		objectivesWindow = new WindowGridRenderer( new Vector2( 1, 4 ), GuiUtil.Vector4ToRect( InitialMissionObjectivesInfo ), ObjectivesItemsPadding );
	}
	
	private void createRewardsWindow()
	{
		rewardsWindowRenderer = new WindowGridRenderer( new Vector2( 4, 1 ), GuiUtil.Vector4ToRect( InitialRewardListInfo ), RewardsPadding );
	}
	
	/// <summary>
	/// Both tabs share this one PageWindow, which starts with the active missions. The draw methods
	/// replace its items on every pass, and without a factory it is never created.
	/// </summary>
	private void createSlider()
	{ 
		if(missionSliderItemFactory != null)
		{
			pageWindow = new PageWindow( missionSliderItemFactory.CreateActiveMissions(), new Vector2( 1,  6 ), MissionPage.ViewItemsInfo, MissionPage.LeftArrowInfo, MissionPage.RightArrowInfo, MissionPage.PageNumberInfo, ViewItemsPadding );
		}
	}

	public void DrawHeadQuarters()
	{
		GUI.skin = guiSkin;

	    // Setting this on every call keeps the mini icon hidden for as long as the owner keeps
	    // drawing the menu.
	    this.isMenuActive = true;

	    // New-mission popups are raised before anything is drawn, so each mission is announced as
	    // soon as the menu opens.
	    this.displayNewMissions();

	    drawBaseHeadquartersGUI();
   		
   		switch( SelectedOption )
   		{
   			case HeadQuartersOption.Missions : 
   				drawTabs();
				drawSelectedTab();
   				break;
   			case HeadQuartersOption.Ranking :
   				// The leaderboard is initialised lazily on the first Ranking view and reuses the
   				// mission page layout.
   				if( !LeaderBoardGUI.Initialized )
   					LeaderBoardGUI.Init(MissionPage);
   				LeaderBoardGUI.Draw();
   				break;
   		}
	}

   	private void displayNewMissions()
	{
    	if (charactersDataContainer != null && GameObject.Find("MainMenuTutorial") == null)
    	{
    	    bool opennedNewMissions = false;

        	// For each new active mission, a popup is shown and the mission's new flag is cleared,
        	// so it is announced only once.
        	foreach(Mission mission in charactersDataContainer.ActivePlayer.PlayerMissions.GetActiveMissions())
        	{
				if(mission.NewMission)
				{
                    popupService.DisplayNewMission(mission.MissionTemplate);
                    mission.UnsetNew();
					opennedNewMissions = true;
				}
			}
			
			// However many missions were announced, the server is notified once and the bounce
			// effect is removed in the same pass.
			if( opennedNewMissions == true) 
			{
    	    	Destroy(this.currentBounceObjectInstance);
    	    	this.currentBounceObjectInstance = null;
    			serverConnectionService.SendViewedNewMissions();				
			}
		}
	}

   	private void drawBaseHeadquartersGUI()
   	{
   		drawHeadquarterOptions();
   		
   		Rect textRect = new Rect( HeadQuarterTextInfo.x, HeadQuarterTextInfo.y, HeadQuarterTextInfo.z, HeadQuarterTextInfo.w );
		
		TitleWindowGui.Draw( HeadQuartersOptionsInfo.HeadQuarterBoxInfo );
		
		// Custom style 3 is shared by this header and by the empty-list messages.
		GUI.Label(textRect, "Captain Sid - HeadQuarters", guiSkin.customStyles[3] );
		
		GUI.DrawTexture( HeadQuartersOptionsInfo.CaptainSidImageInfo, HeadQuartersOptionsInfo.CaptainSidImage );
		
		Rect baseWindowRect = new Rect( MissionWindowInfo.x, MissionWindowInfo.y, MissionWindowInfo.z, MissionWindowInfo.w );	
		
		BaseFrameGUI.Draw( baseWindowRect );
		
		drawExitButton();
   	}
   	
   	private void drawHeadquarterOptions()
   	{
   		foreach( var option in HeadQuartersOptionsInfo.Options )
   		{
	   		string style;
	
	   		if(option.Locked)
	   		{
	   			style = "HEADQUARTER_LOCKED_BUTTON";
	   		}
	   		else
	   		{
		   		if( option.Option == SelectedOption )
		   		{
		   			style = "HEADQUARTER_SELECTED_BUTTON";
		   		}
		   		else
		   		{
		   			style = "HEADQUARTER_UNSELECTED_BUTTON";
		   		}
	   		}
	   		
	   		
   			// GUI.Button is evaluated before the Locked test, so a locked option is still drawn
   			// and clickable, but its click never changes SelectedOption.
   			if( GUI.Button(option.ButtonInfo, option.Option.ToString(), style) && !option.Locked )
   			{
   				SelectedOption = option.Option;
   			}
   		}
   	}
   	
    /// <summary>
    /// Clearing isMenuActive lets the mini icon reappear on the next OnGUI pass. The exit message
    /// then goes to ancestors, and the tutorial is told that headquarters closed.
    /// </summary>
    private void closeWindow()
    {
        this.isMenuActive = false;
         
    	this.SendMessageUpwards("PopupWindow_Exit");
        MainMenuTutorial.NotifyClickAction(MenuClickAction.CLOSE_HEADQUARTERS);
    }
   	
   	private void drawExitButton()
   	{
   		Rect exitButtonRect = new Rect( ExitButtonInfo.x, ExitButtonInfo.y, ExitButtonInfo.z, ExitButtonInfo.w );
   		
   		if( GUI.Button( exitButtonRect, string.Empty, guiSkin.customStyles[2] ) )
   		{
	        closeWindow();
   		}
   	}
   	
   	
   	private void drawTabs()
   	{
   		int count = 0;
   		
   		foreach( MissionsTab tab in Enum.GetValues( typeof( MissionsTab ) ) )
   		{
   			// Custom style 0 marks the selected tab and style 1 the others.
   			int CurrentStyle = tab == selectedTab ? 0 : 1;
   			
   			// Tabs are laid out left to right, one width apart and shifted 2 pixels left. With
   			// InitialTabInfo (100, 50, 120, 30), Current sits at x 98 and Completed at x 218.
   			Rect buttonRect = new Rect( InitialTabInfo.x + InitialTabInfo.z * count++ - 2, InitialTabInfo.y, InitialTabInfo.z, InitialTabInfo.w );
   			
   			if( GUI.Button( buttonRect, tab.ToString(), guiSkin.customStyles[CurrentStyle] ) )
   			{
   				// A tab change is accepted only in list view. It sends the pager back to page 1 so
   				// the new list does not open on a page that may not exist.
   				if (selectedActiveMissionWindowItem == null && selectedCompletedMissionWindowItem == null) {
   					if (pageWindow != null) {
   						pageWindow.Currentpage = 1;
   					}
   					selectedTab = tab;
   				}
   			}
   		}
   	}
   	
   	
   	private void drawSelectedTab()
   	{
   		Rect itemSlotRect = new Rect( InnerWindowInfo.x, InnerWindowInfo.y, InnerWindowInfo.z, InnerWindowInfo.w );
   		InnerWindowGUI.Draw( itemSlotRect );
   		 
   		// If both selections were set, the active mission's detail page would win.
   		if( selectedActiveMissionWindowItem != null )
   		{
   			drawSelectedActiveMission();
   		}
   		else if( selectedCompletedMissionWindowItem != null )
   		{
   			drawSelectedCompletedMission();
   		}
   		else
   		{
   			switch( selectedTab )
   			{
	   			case MissionsTab.Current :
	   				drawActiveMissions();
	   				break;
	   			case MissionsTab.Completed :
	   				drawCompletedMissions();
	   				break;
   			}
   		}
   	}
   	
   	private void drawSelectedActiveMission()
   	{
   		Mission mission = selectedActiveMissionWindowItem.mission;
   		
   		drawMissionInfo( mission.MissionTemplate );
   		
   		drawActiveMissionObjectives( mission );
   		
   		if( GUI.Button( GuiUtil.Vector4ToRect(BackButtonInfo), "Back", guiSkin.customStyles[14] ) ) 
   		{
   			selectedActiveMissionWindowItem = null;
   		}
   	}
   	
	private void drawActiveMissionObjectives(Mission mission)
	{
		List<WindowItem> items = new List<WindowItem>();
		// Objectives appear in the order the dictionary enumerates its values. Each one is shown
		// with its status.
		foreach(Objective objective in mission.Objectives.Values)
		{
			items.Add( new ObjectiveStatusWindowItem( objective ) );
		}
		objectivesWindow.Items = items;
		
		objectivesWindow.Draw();
	}

   	
   	private void drawMissionInfo( MissionTemplate missionTemplate )
   	{
   		GUI.Label( GuiUtil.Vector4ToRect(MissionTitleInfo), missionTemplate.Name, guiSkin.customStyles[10] );
   		
   		GUI.Label( GuiUtil.Vector4ToRect(MissionDescriptionInfo), missionTemplate.Description, guiSkin.customStyles[11] );
   		
   		RewardsFrameGUI.Draw( GuiUtil.Vector4ToRect( InnerRewardsInfo ) );
		
		GUI.Label( GuiUtil.Vector4ToRect(RewardsTextInfo), "Rewards", guiSkin.customStyles[0] );
		
		List<WindowItem> items = new List<WindowItem>();
		// Each reward builds its own window item, so the reward type decides how it is displayed.
		foreach(Reward reward in missionTemplate.Rewards)
		{
			items.Add( reward.createRewardWindowItem() );
		}
		rewardsWindowRenderer.Items = items;
		
		rewardsWindowRenderer.Draw();
   	}
   	
   	private void drawCompletedMissions()
   	{
		// The completed list is rebuilt from the factory on every GUI pass. An empty or missing
		// list shows the message instead of the pager.
		List<WindowItem> items = missionSliderItemFactory != null ? missionSliderItemFactory.CreateCompletedMissions() : null;
		
		if( items != null && items.Count > 0 )
		{
			pageWindow.SetItems( items );
			
			// The value returned by Draw is cast and stored. A non-null result switches
			// drawSelectedTab to the detail page on the next pass.
			selectedCompletedMissionWindowItem = (CompletedMissionWindowItem) pageWindow.Draw();
		}
		else
		{
   			Rect textRect = new Rect( NoItemsMessage.x, NoItemsMessage.y, NoItemsMessage.z, NoItemsMessage.w );
   			GUI.Label( textRect, "You Have No Completed Missions.", guiSkin.customStyles[3] );
		}
   	}
   	
   	private void drawSelectedCompletedMission()
   	{
   		CompletedMission completedMission = selectedCompletedMissionWindowItem.completedMission;
   		MissionTemplate missionTemplate = selectedCompletedMissionWindowItem.missionTemplate;
   		
   		drawMissionInfo( missionTemplate );
   		
   		drawCompletedObjectives( missionTemplate );
   		
   		// Shows the completion count against the template maximum; for example, 2 completions of 5
   		// reads "2/5".
   		GUI.Label( GuiUtil.Vector4ToRect( CompletedMissionAmountInfo ), completedMission.Completions + "/" + missionTemplate.MaxCompletions , guiSkin.customStyles[6]);
   		
   		if( GUI.Button( GuiUtil.Vector4ToRect(BackButtonInfo), "Back", guiSkin.customStyles[14] ) ) 
   		{
   			selectedCompletedMissionWindowItem = null;
   		}
   	}
   	
	private void drawCompletedObjectives(MissionTemplate missionTemplate)
	{
		List<WindowItem> items = new List<WindowItem>();
		// Completed missions list the objective templates rather than live objectives, so no
		// progress is shown.
		foreach(ObjectiveTemplate objectiveTemplate in missionTemplate.ObjectiveTemplates)
		{
			items.Add( new ObjectiveWindowItem( objectiveTemplate ) );
		}
		objectivesWindow.Items = items;

		objectivesWindow.Draw();
	}
   	
   	private void drawActiveMissions()
   	{
		List<WindowItem> items = missionSliderItemFactory != null ? missionSliderItemFactory.CreateActiveMissions() : null;
		
		if( items != null && items.Count > 0 )
		{
			pageWindow.SetItems( items );
				
			// The value returned by Draw is stored the same way as for completed missions, opening
			// that mission's detail page.
			selectedActiveMissionWindowItem = (ActiveMissionWindowItem) pageWindow.Draw();
		}
		else
		{
   			Rect textRect = new Rect( NoItemsMessage.x, NoItemsMessage.y, NoItemsMessage.z, NoItemsMessage.w );
   			GUI.Label( textRect, "You Have No Active Missions.", guiSkin.customStyles[3] );
		}
   	}
   	
   	private enum MissionsTab
   	{
		Current,
		Completed
   	}
   	
   	
   	/// <summary>
   	/// Lets the test mission be wrapped as an ActiveMissionWindowItem with a null mission service.
   	/// </summary>
   	private class SelectedWindowItemActive : ActiveMissionWindowItem
   	{	
   		public SelectedWindowItemActive( MissionService missionService, Mission mission ) : base( missionService, mission ) 
   		{
   			
   		}
   	}
}
