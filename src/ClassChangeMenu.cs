/*
 * Shows an arrow button that opens a dropdown for switching the player to another class they own.
 * Each OnGUI pass draws the button, and a click passes a ClassChooser to the injected click
 * handler. The chooser supplies the popup's items and position, and every item routes its click to
 * one shared ChangeClassHandler. That handler sends the switch to the server and, when the reply
 * is SUCCESS, sets the active class through the player service; any other reply shows an error
 * popup. Start builds the chooser and handler, so a click before Start has run passes a null
 * chooser.
 */
using System.Collections.Generic;
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.UnityCommons.Util.ClickHandler;
using UnityEngine;
using System;

/// <summary>
/// Because of this attribute OnGUI also runs in the editor, where injected services may be null;
/// the null checks in Start and drawClassArrow let the button still draw there.
/// </summary>
[ExecuteInEditMode]
public class ClassChangeMenu : MonoBehaviour {
	
	/// <summary>
	/// Layout set in the inspector: the arrow button's screen rect, where the dropdown opens, and
	/// the name of a style looked up in MainMenuGUISkin.
	/// </summary>
	[Serializable]
    public class SelectClassInfo
    {
        public Rect SelectArrowInfo;
        public Vector2 DropdownPosition;
        public string DropdownArrowStyle;
    }
	
    public GUISkin MainMenuGUISkin;

    public SelectClassInfo SelectClassDropdownInfo;	
	
    private PlayerClass selectedClass;

    #region Click Handled Entities
    class ClassChooser : ClickableEntity, PopupMenuEntity, StaticPopupMenuEntity {
		
        private readonly GamePlayer player;
        private readonly ChangeClassHandler changeClassHandler;
        /// <summary>
        /// Copied once at construction, so later changes to DropdownPosition do not move a chooser
        /// that already exists.
        /// </summary>
        private readonly Vector2 popupMenuLocation;
		
        public ClassChooser(GamePlayer player, ChangeClassHandler changeClassHandler, Vector2 popupMenuLocation) {
            this.player = player;
            this.changeClassHandler = changeClassHandler;
            this.popupMenuLocation = popupMenuLocation;
        }
		
        /// <summary>
        /// Lists only owned classes other than the current one, so a player owning just one class
        /// gets an empty menu.
        /// </summary>
        public PopupMenu GetPopupMenu () {
            // Rebuilt on every call from the player's current data, so a class bought or switched
            // since the last opening is reflected. For example, owning three classes gives two
            // entries.
            List<MenuItem> menuItems = new List<MenuItem> ();
			foreach(PlayerClass playerClass in player.PlayerCommonData.OwnedClasses) {
				if(playerClass != player.PlayerCommonData.PlayerClassTemplate.PlayerClass) {
	                menuItems.Add (new ClassMenuItem (changeClassHandler, playerClass));				
				}
			}
            return new PopupMenu (menuItems.ToArray ());
        }
		
		
        public Vector2 PopupPosition {
            get {
                return popupMenuLocation;
            }
        }
    }
    #endregion

    private class ClassMenuItem : MenuItem
    {
        private readonly PlayerClass playerClass;
        private readonly ChangeClassHandler changeClassHandler;

        public ClassMenuItem(ChangeClassHandler changeClassHandler, PlayerClass playerClass)
        {
            this.changeClassHandler = changeClassHandler;
            this.playerClass = playerClass;
        }

        public override void OnClicked()
        {
			// All items built by one chooser share the same handler, so its pending-request guard
			// covers clicks on any of them.
			changeClassHandler.SwitchClass(playerClass);
        }

        public override string Name
        {
            // Looked up on each read rather than cached at construction.
            get { return PlayerClassUtil.GetDisplayedName(playerClass); }
        }
   }

    private class ChangeClassHandler 
    {
        private readonly IServerConnectionService serverConnectionService;
        private readonly PlayerService playerService;
        private readonly PopupService popupService;
        
        /// <summary>
        /// Set when a request is sent and cleared in the response callback; together with newClass
        /// this is the state shared between SwitchClass and the reply.
        /// </summary>
        private bool waitingForResponse;
		private PlayerClass newClass;


        public ChangeClassHandler(IServerConnectionService serverConnectionService, PlayerService playerService, PopupService popupService) 
        {
            this.serverConnectionService = serverConnectionService;
            this.playerService = playerService;
            this.popupService = popupService;
        }

        private static readonly string ERROR_SAVING_CLASS_MSG = "Server Error: Failed updating your selected class. Please try leaving the inn again...";
		public void SwitchClass(PlayerClass playerClass) {
			// Only one switch request is in flight; clicks while waiting are dropped rather than
			// queued.
			if (!waitingForResponse) {
				// Remembered because the response carries no class; the stored value is applied
				// when OK arrives.
				newClass = playerClass;
				waitingForResponse = true;
				serverConnectionService.SwitchClass(playerClass, onClassClassResponse);
			}
        }

        private void onClassClassResponse(CalvoTra.DuelingBlades.Network.ResponseService.ResponseResult result)
        {
            // Cleared before checking the result so a failed switch can be retried.
            waitingForResponse = false;
            if (result == CalvoTra.DuelingBlades.Network.ResponseService.ResponseResult.SUCCESS)
            {
				// newClass changes only while no request is pending, so it still holds the class
				// that was sent.
				playerService.SetActiveClass(newClass);
            }
            else
            {
                popupService.DisplayError(ERROR_SAVING_CLASS_MSG);
            }
        }
    }

    #region Unity methods

    #region Injection
    /// <summary>
    /// These are read from the injector when the component is constructed, so they are null if the
    /// injector has no value at that moment.
    /// </summary>
    readonly CharactersDataContainer charactersDataContainer = DuelingBladesInjector.CharactersDataContainer;
    readonly PopupService popupService = DuelingBladesInjector.PopupService;
    readonly PlayerService playerService = DuelingBladesInjector.PlayerService;
    readonly IServerConnectionService serverConnectionService = DuelingBladesInjector.IServerConnectionService;
    readonly ClickHandler clickHandler = DuelingBladesInjector.ClickHandler;
    #endregion
    private ClassChooser classChooser;
    private GamePlayer player;
    private ChangeClassHandler changeClassHandler;
    // Use this for initialization
    void Start()
    {
        // Without an injected container the chooser stays null, and a click then registers a null
        // entity.
        if (charactersDataContainer != null)
        {
            player = charactersDataContainer.ActivePlayer;
            changeClassHandler = new ChangeClassHandler(serverConnectionService, playerService, popupService);
            // Needs SelectClassDropdownInfo to be assigned, because its DropdownPosition is read
            // here.
            classChooser = new ClassChooser(player, changeClassHandler, SelectClassDropdownInfo.DropdownPosition);
           
        }
    }

	void OnGUI () {
        // Unity may call OnGUI several times per frame, and the button is drawn on each of those
        // calls.
        drawClassArrow ();
	}
	
    private void drawClassArrow()
    {
        // The click is registered only when a click handler exists; the dropdown itself opens at
        // DropdownPosition.
        if (GUI.Button(SelectClassDropdownInfo.SelectArrowInfo, string.Empty, MainMenuGUISkin.GetStyle(SelectClassDropdownInfo.DropdownArrowStyle)) && clickHandler != null)
        {
            // A second click while a popup is open registers the same chooser instance again.
            clickHandler.RegisterClickedItem(classChooser);
        }
    }

    #endregion
}
