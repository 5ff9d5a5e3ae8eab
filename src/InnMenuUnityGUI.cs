/*
 * Immediate-mode Unity GUI for the inn. It has a tabbed left panel (skills, equip, stats) and a
 * right-hand list of menu options. The selected option fills a paged view with items from the
 * slider item factory, narrowed by filter buttons. Init must run before the first OnGUI, because
 * it builds the page window that drawing and EnablePageWindow use, and Start picks the first menu
 * option. Each frame, OnGUI redraws everything from the shared selectedTab and selectedMenuOption
 * and hands the page window a freshly built item list. Most Enable* flags leave their controls
 * drawn and only decide whether a click has any effect.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.UnityCommons.Util;
using db = CalvoTra.DuelingBlades;
using CalvoTra.DuelingBlades.Inn.gui.SliderItems;
using CalvoTra.DuelingBlades.GUIUtility.Tooltip;
using UnityEngine;
using CalvoTra.UnityCommons.Util.Window;
using CalvoTra.UnityCommons.Util.ClickHandler;
using CalvoTra.DuelingBlades.Inn.gui;
using CalvoTra.DuelingBlades.Inn.gui.ActionHandler;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Inn.gui.DropItemHandlers;

/// <summary>
/// Makes the MonoBehaviour callbacks, OnGUI included, run in the editor as well as in play mode.
/// </summary>
[ExecuteInEditMode]
public class InnMenuUnityGUI : InnMenuGUI
{
	/// <summary>
	/// Layout set in the inspector for the page window: its area, the left and right page buttons
	/// and the page number. createPageWindow passes these straight to PageWindow.
	/// </summary>
	[Serializable]
	public  class PageWindowInfo
	{
		public Rect WindowInfo;
		public GuiInfo LeftButtonInfo;
		public GuiInfo RightButtonInfo;
		public GuiInfo PageNumberInfo;
	}

	private static readonly int SKILL_ICON_IMAGE_DIMENSION = 68;

	/// <summary>
	/// Columns by rows of the paged item grid, handed to PageWindow; the default is 3 by 2.
	/// </summary>
	public Vector2 ViewItemsGrid = new Vector2( 3 , 2 );

	private static readonly int MAX_ITEMS_VIEWABLE = 6;
	public float ViewItemsPadding = 3.5f;
	private static readonly int MAX_SKILL_UNLOCK_LEVEL = 7;

	private static readonly string[] ViewHeaderTexts = { "Items" , "Blacksmith" , "Crafting" , "New Skills" , "Inventory" };

	public Vector4 BackgroundSelectedSkillsInfo;

	public Vector4 DragSkillTextInfo;

	public Texture2D BackgroundSelectedSkillsTexture;

	/// <summary>
	/// Decides which tab content is drawn and which teardown SetSelectedTab runs when leaving the
	/// tab.
	/// </summary>
	public InnTab selectedTab = InnTab.EQUIP;
	public Vector4 InitialTabInfo;
	public Vector4 InnerSkillsBackgroundInfo;
	public Vector4 InnerViewWindowInfo;
	public Vector4 MainViewInfo;
	public MenuOptionObject[] MenuOptionObjects;
	public Vector4 MenuOptionsGroupInfo;
	public Vector4 NextUnlockText;
	public Vector4 PurchaseEquipSlotInfo;
	public Vector4 PurchaseUnlockButton;
	public Vector4 PurchaseUnlockText;

	public Vector4 SelectedViewHeaderInfo;
	public Vector2 SelectedViewTextOffset;
	public Vector4 TabFrameInfo;
	public Vector4 ViewItemsFilterInfo;
	public Vector4 ViewItemsContainerInfo;
	public GUISkin guiSkin;

	private GamePlayer player;

	public MenuOptionObject selectedMenuOption;
	private PageWindow pageWindow;

	private SliderItemFactory sliderItemFactory;

	private float viewPosition;

	/// <summary>
	/// Shared services are taken from the injector when the component is constructed.
	/// </summary>
	private DragManager dragManager = DuelingBladesInjector.DragManager;
	private ClickHandler clickHandler = DuelingBladesInjector.ClickHandler;
	private TooltipHandler tooltipHandler = DuelingBladesInjector.TooltipHandler;

	private bool showGUI = true;

	#region GUI State Flags

	/// <summary>
	/// Set by the Enable* overrides and checked by the click handlers before they act. GuiEnabled
	/// is instead applied to GUI.enabled every frame.
	/// </summary>
	private bool RightMenuEnabled = true;
	private bool LeftMenuEnabled = true;
	private bool ExitMenuEnabled = true;
	private bool FilterMenuEnabled = true;
	private bool GuiEnabled = true;

	#endregion

	public Vector2[] EquippedIconPositions;
	public Texture2D LockedIcon;
	public Texture2D MenuItemBox;
	public Texture2D MenuSkillBox;
	public Texture2D UnequippedIcon;

	#region Common Frames

	public WindowFrameGUI BaseFrameGUI;
	public WindowFrameGUI InnerWindowGUI;

	public Vector4 LeftClassArrow;
	public Vector4 RightClassArrow;
	public Vector4 SelectClassBox;
	public Vector4 SelectedClass;
	public Vector4 SelectedClassTitle;

	#endregion

	#region Player Render

	public PlayerAvatarWindowGroup PlayerAvatarRenderInfo;

	public RenderTexture CharacterRenderTexture;

	public ScaleMode RenderScaleMode;

	#endregion

	/// <summary>
	/// Credit price shown on the skill-slot purchase button.
	/// </summary>
	private const int BUY_SLOT_COST = 60;

	public StatsTab statsTab;
	public EquipTab equipTab;

	public PageWindowInfo PageWindow;

	private void Start()
	{
		// Assumes MenuOptionObjects has at least one entry; an empty array throws
		// IndexOutOfRangeException.
		selectedMenuOption = MenuOptionObjects[ 0 ];
	}

	public override void Init( GamePlayer player )
	{
		this.player = player;
		createPageWindow();
	}

	public override void EnableExitButton( bool enable )
	{
		ExitMenuEnabled = enable;
	}

	public override void EnableMenuButtons( bool enable )
	{
		// Gates clicks on the right-hand options; Exit needs both this flag and ExitMenuEnabled.
		RightMenuEnabled = enable;
	}

	public override void EnablePageWindow( bool enable )
	{
		pageWindow.Enabled = enable;
	}

	public override void EnableTabMenu( bool enable )
	{
		LeftMenuEnabled = enable;
	}

	public override void EnableFilterMenu( bool enable )
	{
		FilterMenuEnabled = enable;
	}

	public override void EnableGUI( bool enable )
	{
		GuiEnabled = enable;
	}

	#region Callback Handlers
	public override void OnClassChanged( PlayerClass playerClass )
	{
		// Selecting the skills tab again tears down and rebuilds its slot handlers for the new
		// class; other tabs need nothing.
		if ( selectedTab == InnTab.SKILLS ) {
			SetSelectedTab( InnTab.SKILLS );
		}
	}

	public override void OnUpdatedSkillSlotUnlock( byte skillSlotUnlock )
	{
		createEquipSkillHandlers();
	}

	/// <summary>
	/// One skill slot is drawn per equipped icon position.
	/// </summary>
	public override int TotalSkillSlotCount
	{
		get { return EquippedIconPositions.Length; }
	}
	#endregion

	#region Setters
	public override void SetSelectedTab( InnTab innTab )
	{
		Debug.Log( "Setting Selected Tab : " + innTab );

		// The old tab's teardown runs before selectedTab changes, so selecting the same tab
		// rebuilds it. STATS has no setup or teardown.
		switch ( selectedTab ) {
			case InnTab.SKILLS:
				sliderItemFactory.ClearSkillSlotHandlers();
				break;
			case InnTab.EQUIP:
				equipTab.DisableEquipTab();
				break;
		}

		selectedTab = innTab;

		switch (selectedTab) {
			case InnTab.SKILLS:
				createEquipSkillHandlers();
				break;			
			case InnTab.EQUIP:
				equipTab.EnableEquipTab();
				break;
		}
	}

	public override void SetSelectedMenuOption( MenuOption menuOption )
	{
		// First throws InvalidOperationException when no configured object has this option.
		selectedMenuOption = MenuOptionObjects.First( m => m.MenuOption == menuOption );
	}

	public override void SetStrength( int strength )
	{
		statsTab.Values.Strength = strength;
	}

	public override void SetDefense( int defense )
	{
		statsTab.Values.Defense = defense;
	}

	public override void SetAgility( int agility )
	{
		statsTab.Values.Agility = agility;
	}

	public override void SetHp( int hp )
	{
		statsTab.Values.Hp = hp;
	}

	public override void SetWins( int wins )
	{
		statsTab.Values.Wins = wins;
	}

	public override void SetLosses( int losses )
	{
		statsTab.Values.Losses = losses;
	}

	public override void SetWinsPercent( int percent )
	{
		statsTab.Values.WinsPercent = percent;
	}

	public override void SetLongestStreak( int streak )
	{
		statsTab.Values.LongestStreak = streak;
	}

	public override void SetPlayerRank( long rankGlobal, int rankFriends )
	{
		statsTab.Values.RankGlobal = rankGlobal;
		statsTab.Values.RankFriends = rankFriends;
		// Clears the stats tab's loading flag once both ranks have arrived.
		statsTab.LoadingRank = false;
	}
	#endregion

	public override void SetInventoryActionHandler( InventoryActionHandler inventoryActionHandler )
	{
		equipTab.SetInventoryActionHandler( inventoryActionHandler );
	}

	//-----------------------------------------------
	// initialization methods

	private void createPageWindow()
	{
		// Starts with an empty item list; the draw methods replace it every frame.
		pageWindow = new PageWindow( new List<WindowItem>() , ViewItemsGrid , PageWindow.WindowInfo , PageWindow.LeftButtonInfo , PageWindow.RightButtonInfo , PageWindow.PageNumberInfo , ViewItemsPadding );
	}

	private void createEquipSkillHandlers()
	{
		sliderItemFactory.CreateEquipSkillSlotHandlers( EquippedIconPositions );
	}

	private void OnGUI() 
	{
		if ( showGUI ) {
			GUI.skin = guiSkin;
			// GUI.enabled applies to every control drawn after it in this pass, so
			// EnableGUI(false) greys out the whole menu.
			GUI.enabled = GuiEnabled;
			GUI.depth = 3;

			drawTabbedWindow();
			drawMenuOptions();
			drawSelectedView();

			// The tooltip is drawn last so it sits above everything. GUI.tooltip holds whichever
			// tooltip the controls drawn this pass set.
			if ( tooltipHandler != null) {
				tooltipHandler.DrawTooltip( GUI.tooltip );
			}
		}
	}
	 
	private void drawTabbedWindow()
	{
		BaseFrameGUI.Draw( new Rect( TabFrameInfo.x , TabFrameInfo.y , TabFrameInfo.z , TabFrameInfo.w ) );

		drawTabs();

		// The equip and stats tabs share the avatar render; the skills tab draws its own slot
		// layout instead.
		switch ( selectedTab ) {
			case InnTab.SKILLS:
				drawSkillsTab();
				break;
			
			case InnTab.EQUIP:
				equipTab.DrawEquipTab();
				drawCharacterDisplay();
				break;
			
			case InnTab.STATS:
				statsTab.Draw();
				drawCharacterDisplay();
				break;
		}
	}

	private void drawCharacterDisplay() {
		InnerWindowGUI.Draw( PlayerAvatarRenderInfo.Position );
		GUI.DrawTexture( PlayerAvatarRenderInfo.PlayerRenderInfo , CharacterRenderTexture , RenderScaleMode , false );
	}

	private void drawMenuOptions()
	{

		// Options are drawn inside this group, so their rects are relative to its corner.
		GUI.BeginGroup( new Rect( MenuOptionsGroupInfo.x , MenuOptionsGroupInfo.y , MenuOptionsGroupInfo.z , MenuOptionsGroupInfo.w ) );
		foreach ( var menuOptionObject in MenuOptionObjects ) {
			// Each option reports whether it was pressed, and it is drawn highlighted when it
			// matches the selected option.
			bool mouseDown = menuOptionObject.Draw( menuOptionObject.MenuOption == selectedMenuOption.MenuOption );
			if ( mouseDown && RightMenuEnabled ) {
				// Exit fires its callback without changing the selection.
				if ( menuOptionObject.MenuOption == MenuOption.EXIT ) {
					if ( ExitMenuEnabled ) {
						ExitButtonClicked();
					}
				}
				else {
					// Leaving the inventory clears its handlers before the selection changes.
					// Clicking the inventory while already on it clears the handlers and then sets
					// them up again.
					switch ( selectedMenuOption.MenuOption ) {
						case MenuOption.INVENTORY:
							sliderItemFactory.ClearInventoryHandlers();
							break;
					}

					selectedMenuOption = menuOptionObject;

					if ( selectedMenuOption.MenuOption == MenuOption.INVENTORY ) {
						InventoryOptionSelected();
					}
					
					// A new selection starts on its first filter and page 1. Options without
					// filters keep their previous SelectedFilterInfo.
					if ( selectedMenuOption.FilterInfos.Length > 0 ) {
						selectedMenuOption.SelectedFilterInfo = selectedMenuOption.FilterInfos[ 0 ];
					}

					pageWindow.Currentpage = 1;
				}
			}
		}
		GUI.EndGroup();
	}

	private void drawSelectedView()
	{
		BaseFrameGUI.Draw( new Rect( MainViewInfo.x , MainViewInfo.y , MainViewInfo.z , MainViewInfo.w ) );
		InnerWindowGUI.Draw( new Rect( InnerViewWindowInfo.x , InnerViewWindowInfo.y , InnerViewWindowInfo.z , InnerViewWindowInfo.w ) );

		// SKILLS, INVENTORY, BLACKSMITH and ITEMS fill the paged view; any other option draws only
		// the frames and header.
		switch ( selectedMenuOption.MenuOption ) {
			case MenuOption.SKILLS:
				drawSkillMenuOption();
				break;
			
			case MenuOption.INVENTORY:
				drawInventoryMenuOption();
				break;
			
			case MenuOption.BLACKSMITH:
				drawBlacksmithMenuOption();
				break;

			case MenuOption.ITEMS:
				drawItemShopOption();
				break;
		}

		drawViewHeader();
	}

	private void drawItemShopOption() {
		// The list is rebuilt from the player and the current filter on every GUI pass.
		List<WindowItem> itemShopItems = sliderItemFactory.CreateItemShopItems( player , selectedMenuOption.SelectedFilterInfo , true );

		pageWindow.SetItems( itemShopItems );
		pageWindow.Draw();
	}

	private void drawBlacksmithMenuOption() {
		List<WindowItem> blacksmithItems = sliderItemFactory.CreateBlacksmithItems( player , selectedMenuOption.SelectedFilterInfo , true );

		pageWindow.SetItems( blacksmithItems );
		pageWindow.Draw();
	}

	private void drawViewHeader()
	{
		// Copies the skin style so that assigning the option's header image doesn't change the
		// shared skin.
		GUIStyle style = new GUIStyle( guiSkin.customStyles[ 5 ] );
		style.normal.background = selectedMenuOption.ViewHeaderImage;
		GUI.Label( new Rect( SelectedViewHeaderInfo.x , SelectedViewHeaderInfo.y , SelectedViewHeaderInfo.z , SelectedViewHeaderInfo.w ) , selectedMenuOption.HeaderText , style );

		int filterIndex = 0;
		foreach ( var filterInfo in selectedMenuOption.FilterInfos ) {
			string filterStyleName = filterInfo == selectedMenuOption.SelectedFilterInfo ? "filter-selected" : "filter-unselected";
			// Filter buttons sit in a row of equal widths. With x 10 and width 50, the third
			// filter (index 2) starts at 110.
			if ( GUI.Button( new Rect( ViewItemsFilterInfo.x + ViewItemsFilterInfo.z * filterIndex , ViewItemsFilterInfo.y , ViewItemsFilterInfo.z , ViewItemsFilterInfo.w ) , filterInfo.ToString() , guiSkin.GetStyle( filterStyleName ) ) ) {
				if ( FilterMenuEnabled ) {
					selectedMenuOption.SelectedFilterInfo = filterInfo;
					// Only the Skills filter needs extra work; every accepted filter click resets
					// the view to page 1.
					switch ( filterInfo ) {
						case MenuOptionFilter.Skills:
							SkillFilterSelected();
							break;
					}

					pageWindow.Currentpage = 1;
				}
			}
			++filterIndex;
		}
	}
		
	private void drawInventoryMenuOption()
	{
		List<WindowItem> inventoryItems = sliderItemFactory.CreateInventorySliderItems( player , selectedMenuOption.SelectedFilterInfo , true );

		pageWindow.SetItems( inventoryItems );
		// Whatever the page window returns is registered with the click handler only when it is a
		// ClickableEntity.
		ClickableEntity clickableEntity = pageWindow.Draw() as ClickableEntity;
		if ( clickableEntity != null ) {
			clickHandler.RegisterClickedItem( clickableEntity );
		}
	}

	private void drawSkillMenuOption()
	{
		List<WindowItem> sliderItems = sliderItemFactory.CreateBuySkillSliderItems( player , true );

		pageWindow.SetItems( sliderItems );
		pageWindow.Draw();
	}

	private void drawTabs()
	{
		int tabIndex = 0;
		// Tabs follow the enum's value order. With x 20 and width 80, the second tab starts at 20
		// + 80 × 1 − 2 = 98.
		foreach ( InnTab innTab in  Enum.GetValues( typeof(InnTab) ) ) {
			int styleIndex = innTab == selectedTab ? 1 : 0;

			if ( GUI.Button( new Rect( InitialTabInfo.x + InitialTabInfo.z * tabIndex++ - 2 , InitialTabInfo.y , InitialTabInfo.z , InitialTabInfo.w ) , 
			                StringUtil.FormatFirstUpperCaseOnly( innTab.ToString() ) , guiSkin.customStyles[ styleIndex ] ) ) {

				if ( LeftMenuEnabled ) {
					SetSelectedTab( innTab );
				}
			}
		}
	}

	private void drawSkillsTab()
	{
		InnerWindowGUI.Draw( new Rect( InnerSkillsBackgroundInfo.x , InnerSkillsBackgroundInfo.y , InnerSkillsBackgroundInfo.z , InnerSkillsBackgroundInfo.w ) );
		GUI.Label( new Rect( BackgroundSelectedSkillsInfo.x , BackgroundSelectedSkillsInfo.y , BackgroundSelectedSkillsInfo.z , BackgroundSelectedSkillsInfo.w ) , BackgroundSelectedSkillsTexture );

		byte skillUnlockLevel = 0;

		// Without a player the unlock level stays 0, which leaves only slot 0 open.
		if ( player != null ) {
			skillUnlockLevel = player.PlayerCommonData.SkillEquipLevel;
		}
		GUI.Label( GuiUtil.Vector4ToRect( DragSkillTextInfo ) , "Drag skill here to equip" );

		drawEquippedSkills( skillUnlockLevel );
		drawSlotUnlockInfos( skillUnlockLevel );
	}

	private void drawSlotUnlockInfos( byte skillUnlockLevel ) {
		// The purchase panel shows only while the unlock level is below MAX_SKILL_UNLOCK_LEVEL.
		if ( skillUnlockLevel < MAX_SKILL_UNLOCK_LEVEL ) {
			InnerWindowGUI.Draw( new Rect( PurchaseEquipSlotInfo.x , PurchaseEquipSlotInfo.y , PurchaseEquipSlotInfo.z , PurchaseEquipSlotInfo.w ) );
			GUI.Label( new Rect( NextUnlockText.x , NextUnlockText.y , NextUnlockText.z , NextUnlockText.w ) , "Next Free Unlock Level " + PlayerLevelUtil.GetNextUnlockLevel( skillUnlockLevel ) , guiSkin.label );
			GUI.Label( new Rect( PurchaseUnlockText.x , PurchaseUnlockText.y , PurchaseUnlockText.z , PurchaseUnlockText.w ) , "Purchase Next Slot" , guiSkin.label );
			if ( GUI.Button( new Rect( PurchaseUnlockButton.x , PurchaseUnlockButton.y , PurchaseUnlockButton.z , PurchaseUnlockButton.w ) ,
							new GUIContent( BUY_SLOT_COST.ToString() , db.Facebook.PlatformService.GetCreditsIcon() , "Purchase Next Equip Slot!" ) , guiSkin.customStyles[ 3 ] ) ) {
				BuySkillSlotClicked();
			}
		}
	}

	private void drawEquippedSkills( byte skillUnlockLevel )
	{
		for ( byte skillSlotIndex = 0 ; skillSlotIndex < EquippedIconPositions.Length ; ++skillSlotIndex ) {
			Vector2 position = EquippedIconPositions[ skillSlotIndex ];
			Rect itemRect = new Rect( position.x , position.y , SKILL_ICON_IMAGE_DIMENSION , SKILL_ICON_IMAGE_DIMENSION );
			// Slots up to and including the unlock level are open. At level 2, slots 0, 1 and 2
			// are open and the lock icon shows from slot 3 on.
			if ( skillSlotIndex > skillUnlockLevel ) {
				GUI.Label( itemRect , LockedIcon );
			} else {
				if ( player != null ) {
					// An open slot draws its cached handler at the handler's own ItemInfo rect,
					// not at itemRect; a missing handler draws nothing.
					EquipSkillSlotHandlerUnity slotHandler = sliderItemFactory.GetCachedSkillSlot( skillSlotIndex );
					if ( slotHandler != null ) {
						// The skill tooltip is attached only when the slot can be dragged.
						string tooltipString = slotHandler.DragEnabled() ? TooltipFactory.CreateSkillTooltip( slotHandler.Skill ) : string.Empty;
						GUI.Label( slotHandler.ItemInfo , new GUIContent( slotHandler.Texture , tooltipString ) );
					}
				}
			}
		}
	}

	#region Player Avatar Info
	/// <summary>
	/// Position frames the avatar panel, and PlayerRenderInfo is where drawCharacterDisplay draws
	/// the character render texture.
	/// </summary>
	[Serializable]
	public class PlayerAvatarWindowGroup {
		public Rect Position;
		public Rect PlayerRenderInfo;
	}
	#endregion
}
