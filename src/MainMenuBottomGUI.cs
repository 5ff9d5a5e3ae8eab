/*
 * Draws the main menu's bottom bar with Unity's immediate-mode GUI on every OnGUI pass: battle
 * totals, a one-row page of friend or foe entries with scroll and tab buttons, the current
 * player's slot, a details window for one entry, and the mailbox controls. Counts and entry lists
 * come from the MainMenuBottomGUIConnector fetched in Start, and entry clicks, duels, fights and
 * AP gifts are handed back to it. The visible page is kept in cachedEntries and rebuilt only after
 * scrolling, a tab switch or invalidateCache sets modified. DisplayFriendFoeWindow opens the
 * details window, which closes through its close button or after a fight request.
 */
using CalvoTra.DuelingBlades.Challengers;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Tutorial.MainMenu;
using System;
using UnityEngine;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Tutorial;
using CalvoTra.DuelingBlades.Friends;

/// <summary>
/// With this attribute OnGUI also runs in the editor, so values edited in the serialized groups
/// below show up without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class MainMenuBottomGUI : MonoBehaviour
{

    /// <summary>
    /// Assigned to GUI.skin at the start of each OnGUI, so every style given by name below is
    /// looked up in this skin.
    /// </summary>
    public GUISkin guiSkin;

    public TexturesGroup Textures;

    public PositionGroup Positions;

    public GUIStylesGroup GuiStyles;

    public FoeDetailsWindowGroup FoeDetailsWindow;

    public StatsGroup stats;

    private MainMenuBottomGUIConnector connector;
    /// <summary>
    /// Upper bound on the page size and also the minimum length of the friends list, which is
    /// padded with TestFriendEntry objects up to this count.
    /// </summary>
    public int NumberOfEntries = 5;

    /// <summary>
    /// These three are read from the injector once, when the component object is created, and are
    /// not fetched again.
    /// </summary>
    private CharactersDataContainer charactersDataContainer = DuelingBladesInjector.CharactersDataContainer;

    private PopupService popupService = DuelingBladesInjector.PopupService;
    private FriendsManager friendsManager = DuelingBladesInjector.FriendsManager;

    /// <summary>
    /// Current page; reused while modified is false, except that slot 0 of the first friends page
    /// may be replaced on any call.
    /// </summary>
    private FriendFoeEntry[] cachedEntries;

    /// <summary>
    /// Drawn, when set, through the same DrawEntry as list entries, so clicking it also selects it
    /// and notifies the connector.
    /// </summary>
    public FriendFoeEntry curentPlayer;

    /// <summary>
    /// Compared by reference with each drawn entry to pick the raised background texture.
    /// </summary>
    private FriendFoeEntry lastSelected = null;

    /// <summary>
    /// While this is non-null the details window is drawn; setting it to null closes the window on
    /// the next pass.
    /// </summary>
    private FriendFoeEntry entryToDisplayInfo = null;

    /// <summary>
    /// Index in the full friend or foe list of the first entry shown; the scroll buttons can push
    /// it out of range, and GetEntriesToDisplay clamps it when it rebuilds the page.
    /// </summary>
    private int position = 0;

    /// <summary>
    /// AP price of a fight against a non-friend entry, read from config in Start; shown next to the
    /// FIGHT button and compared with the player's AP.
    /// </summary>
    private int costToBattleAI = 0;

    public MailBoxGUI mailBoxGui;
    public GameObject IndicatorPrefab;

    /// <summary>
    /// Unread-mail marker instantiated from IndicatorPrefab; at most one exists at a time.
    /// </summary>
    private GameObject Indicator;

    /// <summary>
    /// Set once a fight is requested; nothing in this class clears it, so the FIGHT button stays
    /// inert afterwards.
    /// </summary>
    private bool startedGame = false;
    /// <summary>
    /// While true the mailbox window is drawn and no new unread indicator is created.
    /// </summary>
    public bool mailBoxActive = false;

    void Start() {
        // The connector must sit on the same GameObject; it supplies the counts, lists and actions
        // used by the drawing methods.
        connector = GetComponent<MainMenuBottomGUIConnector>();
        costToBattleAI = GameConfig.GetIntParam("AP_COST_TO_BATTLE_AI");
    }

    void OnGUI() {        
        if (popupService != null) {
            // Set before anything is drawn so that every control in this pass is disabled while a
            // popup is showing.
            GUI.enabled = !popupService.IsDisplayingPopup();
        }
        GUI.skin = guiSkin;

        // Make sure this window is in front of all others
        GUI.depth = 2;

        // Background
        GUI.BeginGroup(new Rect(0, Screen.height - Textures.Background.height, Textures.Background.width, Textures.Background.height), Textures.Background);

        // Everything up to EndGroup is positioned relative to the background group, which sits at
        // the bottom-left of the screen at the texture's size; with a 768-pixel-high screen and a
        // 200-pixel texture its top is at y = 568.
        DisplayBattleStats();
        DrawFriendsAndFoesTabs();
        DrawScrollButtons();
        DrawCurrentPlayer();
        GUI.EndGroup();

        // DisplayFriendFoeDetails itself switches between the friend, locked and fight layouts.
        if (entryToDisplayInfo != null) {
            if (entryToDisplayInfo.IsFriend) {
                DisplayFriendFoeDetails(entryToDisplayInfo);
            } else {
                DisplayFriendFoeDetails(entryToDisplayInfo);
            }
        }

        // Drawn after EndGroup, so the mailbox and world-map rects in Positions are screen
        // coordinates.
        drawMailBox();
    }


    private void drawMailBox() {
        if (GUI.Button(Positions.WorldMapInfo, "", "Btn_World")) {

        }
        // The mail button, count and indicator appear only when the active player has a PlayerMail
        // object.
        if (charactersDataContainer != null && charactersDataContainer.ActivePlayer.PlayerMail != null) {
            PlayerMail playerMail = charactersDataContainer.ActivePlayer.PlayerMail;
            if (GUI.Button(Positions.MailBoxInfo, "", "Btn_Mail")) {
                mailBoxActive = true;
                // Opening the mailbox also marks mail read and destroys any indicator, so a new
                // one appears only after the mailbox is closed while unread mail exists.
                playerMail.MarkMailRead();
                if (Indicator != null) {
                    Destroy(Indicator);
                }
            }
            // Shows the number of items in the Mail collection.
            GUI.Label(Positions.MailBoxCountInfo, playerMail.Mail.Count.ToString(), "MailCount");

            // The Indicator == null test keeps this from instantiating a new prefab on every OnGUI
            // pass while mail stays unread.
            if (!mailBoxActive && Indicator == null && playerMail.HasUnreadMail()) {
                Indicator = Instantiate(IndicatorPrefab) as GameObject;
                if (Indicator != null) {
                    PlayMakerFSM fsm = Indicator.GetComponent<PlayMakerFSM>();
                    // The prefab's PlayMaker FSM reads its placement from a Rect variable named
                    // "Position"; only x and y are replaced with IndicatorPosition, keeping the
                    // prefab's own width and height.
                    HutongGames.PlayMaker.FsmRect fsmRect = fsm.FsmVariables.GetFsmRect("Position");

                    fsmRect.Value = new Rect(Positions.IndicatorPosition.x, Positions.IndicatorPosition.y, fsmRect.Value.width, fsmRect.Value.height);
                }
                else
                {
                    Debug.Log("Error creating indicator!");
                }

            }

        }
        // This runs even when PlayerMail is null; DrawMailboxGUI returning true closes the
        // mailbox.
        if (mailBoxActive) {
            if (mailBoxGui.DrawMailboxGUI()) {
                mailBoxActive = false;
            }
        }
    }

    private void DrawCurrentPlayer()
    {
        if (curentPlayer != null)
        {
            // The current player sits 100 pixels from the left edge of the background group, at
            // its top.
            DrawEntry(curentPlayer, 100f, 0);
        } 
    }

    private void DrawScrollButtons() {
        // Scrolling works only when no tutorial object exists.
        bool noTutorialRunning = GameObject.Find("MainMenuTutorial") == null;
        // GUI.Button is evaluated first so the button is still drawn during a tutorial and only
        // its click is ignored; testing noTutorialRunning first would hide it. Scrolling only
        // moves position and sets modified; limits are applied at the next rebuild.
        if (GUI.Button(new Rect(Positions.PrevButtonsOffset.x, Positions.PrevButtonsOffset.y, 36f, 36f), "", GuiStyles.PrevBtnGuiStyle) && noTutorialRunning)
        {
            // PrevBox
            --position;
            modified = true;
        }
        
        // Steps back five entries rather than to the start: position 7 becomes 2, while 3 becomes
        // -2 and is reset to 0 on the next rebuild.
        if (GUI.Button(new Rect(Positions.PrevButtonsOffset.x, Positions.PrevButtonsOffset.y + Positions.ScrollButtonsVerticalGap, 36f, 36f), "", GuiStyles.BegButtonGuiStyle) && noTutorialRunning)
        {
            // Prev5Box
            position -= 5;
            modified = true;
        }

        if (GUI.Button(new Rect(Positions.NextButtonsOffset.x, Positions.NextButtonsOffset.y, 36f, 36f), "", GuiStyles.NextButtonGuiStyle) && noTutorialRunning)
        {
            // NextBox
            ++position;
            modified = true;
        }
        // Steps forward five: with 12 entries and five per page, position 5 becomes 10 and is
        // clamped back to 7.
        if (GUI.Button(new Rect(Positions.NextButtonsOffset.x, Positions.NextButtonsOffset.y + Positions.ScrollButtonsVerticalGap, 36f, 36f), "", GuiStyles.EndButtonGuiStyle) && noTutorialRunning)
        {
            // Nex5Box
            position += 5;
            modified = true;
        }
    }

    private void DisplayBattleStats() 
    {
        // Both stat values come from the connector and use the Label_BattleStats style from
        // guiSkin.
        GUI.Label(stats.battlesPosition,  GetNumberOfBattles().ToString(), guiSkin.GetStyle("Label_BattleStats"));
        GUI.Label(stats.winsPosition, GetNumberOfWins().ToString(), guiSkin.GetStyle("Label_BattleStats"));
    }

    private int GetNumberOfWins()
    {
        return connector.NumberOfWins;
    }

    private int GetNumberOfBattles() {
        return connector.NumberOfBattles;
    }





    private void DrawFriendsAndFoesTabs() {
        // The tab group takes the FriendsTab texture's size for both tabs, and its origin is
        // TabsOffset inside the background group.
        GUI.BeginGroup(new Rect(Positions.TabsOffset.x, Positions.TabsOffset.y, Textures.FriendsTab.width, Textures.FriendsTab.height));
        if (isFriendTabActive) {
            DrawFriendsTab();
        } else {
            DrawFoesTab();
        }
        GUI.EndGroup();
    }

    private void DrawFriendsTab() {
        DrawTexture(new Vector2(0f, 0f), Textures.FriendsTab);
        // Each tab draws the list first and then the hidden button that switches to the other tab.
        DrawFriendsFoesList();
        CreateSwitchToFoesButton();
    }

    private void DrawFoesTab() {
        DrawTexture(new Vector2(0f, 0f), Textures.FoesTab);
        DrawFriendsFoesList();
        CreateSwitchToFriendsButton();
    }

    private void CreateSwitchToFriendsButton() {
        // The hidden button covers the left half of the 25-pixel top strip: with a 400-pixel tab
        // it spans x 10 to 190. Switching is refused while a tutorial object exists.
        if (GUI.Button(new Rect(10f, 0f, Textures.FriendsTab.width / 2 - 20, 25), "", GetInvisibleButtonStyle())
                && GameObject.Find("MainMenuTutorial") == null)
        {
            // Switching tab forces a rebuild starting from the first entry of the new list.
            isFriendTabActive = true;
            modified = true;
            position = 0;
        }
    }
    
    private void CreateSwitchToFoesButton() {
        // Covers the right half, x 210 to 390 for a 400-pixel tab; it has no tutorial check and
        // reports the click to the tutorial.
        if (GUI.Button(new Rect(Textures.FriendsTab.width / 2 + 10, 0f, Textures.FriendsTab.width / 2 - 20, 25), "", GetInvisibleButtonStyle()))
        {
            isFriendTabActive = false;
            modified = true;
            position = 0;
            MainMenuTutorial.NotifyClickAction(MenuClickAction.ENEMY_TAB);
        }
    }

    private void DrawFriendsFoesList() {
        FriendFoeEntry[] entriesToDisplay = GetEntriesToDisplay();
        // FriendFoesGroup is positioned inside the tab group, and entries are laid out in one row
        // inside it.
        GUI.BeginGroup(Positions.FriendFoesGroup);
        for (int i = 0; i < entriesToDisplay.Length; ++i) {
            DrawEntry(i, entriesToDisplay[i]);
        }
        GUI.EndGroup();
    }


    private void DrawEntry(int i, FriendFoeEntry friendFoeEntry) {
        // Entries sit side by side: with 80-pixel backgrounds and a 10-pixel gap, entry 2 starts
        // at x = 180.
        float left = (Textures.FriendBgNormal.width + Positions.EntriesGap) * i;
        float top = 0f;
        DrawEntry(friendFoeEntry, left, top);
    }

    private void DrawEntry(FriendFoeEntry friendFoeEntry, float left, float top) {
        Rect entryPosition = new Rect(left, top, Textures.FriendBgNormal.width, Textures.FriendBgNormal.height);

        // mousePosition is given in the current group's coordinates, the same space as
        // entryPosition. Any mouse event inside the rect, not only a press, selects the entry and
        // calls FriendFoeClicked.
        if (Event.current != null && Event.current.isMouse && entryPosition.Contains(Event.current.mousePosition)) {
            lastSelected = friendFoeEntry;
            connector.FriendFoeClicked(friendFoeEntry);
        }

        bool isSelected = lastSelected == friendFoeEntry;

        // Background texture
        Texture2D bgTexture;
        // The base texture follows the active tab, not the entry's type, so the current-player
        // slot also switches between friend and foe textures.
        if (isFriendTabActive) {
            bgTexture = isSelected ? Textures.FriendBgUp : Textures.FriendBgNormal;
        } else {
            bgTexture = isSelected ? Textures.FoeBgUp : Textures.FoeBgNormal;
        }

        // Invite entries always use InviteFriendBg and offline allies FriendOffline, both
        // replacing the selected highlight.
        if (friendFoeEntry is InvitePlayerFriendEntry) {
            bgTexture = Textures.InviteFriendBg;
        }

        if (friendFoeEntry is MainMenuBottomGUIConnector.AllyEntry) {
            var ally = friendFoeEntry as MainMenuBottomGUIConnector.AllyEntry;
            if (!ally.fbAlly.Online) {
                bgTexture = Textures.FriendOffline;
            }
        }

        // Draw Background
        GUI.BeginGroup(entryPosition, bgTexture);

        // Icon
        if (friendFoeEntry.Icon != null) {
            // The icon offset and the label offsets below are relative to the entry's own rect.
            DrawTexture(Positions.IconOffset, friendFoeEntry.Icon);
        }


        // Text depends on the entry type: allies show name, level and online status;
        // InviteFriendEntry shows its name and "Invite"; InvitePlayerFriendEntry shows only
        // background and icon; other entries show name and level.
        if (friendFoeEntry is MainMenuBottomGUIConnector.AllyEntry) {
            var ally = friendFoeEntry as MainMenuBottomGUIConnector.AllyEntry;

            // Name
            GUI.Label(new Rect(Positions.NameOffset.x, Positions.NameOffset.y, 100, 30), ShortenName(ally.Name), GuiStyles.NameGuiStyle);

            // Level
            GUI.Label(new Rect(Positions.LevelOffset.x, Positions.LevelOffset.y, 100, 30), ally.Level.ToString(), GuiStyles.LevelGuiStyle);

            //status tag
            String statusStyle = ally.fbAlly.Online ? GuiStyles.OnlineStyle : GuiStyles.OfflineStyle;
            string statusText = ally.fbAlly.Online ? "online" : "offline";
            GUI.Label(new Rect(Positions.StatusOffset.x, Positions.StatusOffset.y, 100, 30), statusText, statusStyle);


        } else if (friendFoeEntry is MainMenuBottomGUIConnector.InviteFriendEntry) {
            var invite = friendFoeEntry as MainMenuBottomGUIConnector.InviteFriendEntry;

            // Name
            GUI.Label(new Rect(Positions.NameOffset.x, Positions.NameOffset.y, 100, 30), ShortenName(invite.Name), GuiStyles.NameGuiStyle);

            // Level
            GUI.Label(new Rect(Positions.LevelOffset.x, Positions.LevelOffset.y, 100, 30), "Invite", GuiStyles.InviteStyle);
        } else if (friendFoeEntry is InvitePlayerFriendEntry) {
            
        } else {
            // Entries whose Name is null get no name or level labels.
            if (friendFoeEntry.Name != null)
            {
                // Name
                GUI.Label(new Rect(Positions.NameOffset.x, Positions.NameOffset.y, 100, 30), ShortenName(friendFoeEntry.Name), GuiStyles.NameGuiStyle);

                // Level
                GUI.Label(new Rect(Positions.LevelOffset.x, Positions.LevelOffset.y, 100, 30), friendFoeEntry.Level.ToString(), GuiStyles.LevelGuiStyle);
            }

            if (friendFoeEntry.Locked) {
                // The lock overlay is drawn last, at the entry's origin and at the texture's own
                // size, over the other content.
                DrawTexture(new Vector2(0f, 0f),Textures.FoeLocked);
            }
        }

        GUI.EndGroup();
    }

    private string ShortenName(String name)
    {
        // Keeps the leading words that fit in ten characters; a long first word is cut with an ellipsis.
        if (name.Length <= 10)
        {
            return name;
        }
        string[] parts = name.Split(' ');
        int i = 0;
        name = parts[i];
        if (name.Length > 10)
        {
            // For example "Maximilianus Rex" keeps "Maximil" plus the ellipsis, ten characters in
            // all.
            name = name.Substring(0, 7) + "...";
        }
        else
        {
            // The test ignores the joining space, so a result can reach ten characters: "Ann Lee
            // Jo Smith" gives "Ann Lee Jo", and "Sir Lancelot" gives "Sir". Because the input is
            // longer than ten characters, the loop always stops before the last word, which keeps
            // parts[i+1] in range.
            for (; i < parts.Length && name.Length + parts[i+1].Length < 10; i++)
            {
                 name += " " + parts[i+1];
            }
        }
        return name;
    
    }

    private bool isFriendTabActive = true;
    /// <summary>
    /// Starts true so the first call builds a page.
    /// </summary>
    private bool modified = true;

    private FriendFoeEntry[] GetEntriesToDisplay() {
        // On the cached path no connector list is re-read.
        if (!modified && cachedEntries != null) {
            /* This if is to refill the first entry of friends tab with a random friend to invite. */
            if (isFriendTabActive && position == 0)
            {
                // On the first friends page slot 0 is replaced on every call by a random invite
                // candidate when the connector returns one; otherwise it keeps its previous entry.
                FriendFoeEntry val = connector.GetRandomFriendToInvite();
                if (val != null)
                {
                    cachedEntries[0] = val;
                }
            }
            return cachedEntries;
        }
        // We need to recalculate the entries
        FriendFoeEntry[] allEntries = GetAllEntries();
        int pageSize = Math.Min(NumberOfEntries, allEntries.Length);
        // Negative positions left by the back buttons are reset to 0.
        if (position < 0) {
            position = 0;
        }
        // Clamps so a full page fits; for example 12 entries with five per page allow positions 0
        // to 7.
        if (position >= allEntries.Length - pageSize) {
            // When the list is no longer than a page the limit is 0, so any position becomes 0; an
            // empty list gives an empty page.
            position = allEntries.Length - pageSize;
        }
        // The page size comes from NumberOfEntries, limited to the number of entries available.
        cachedEntries = new FriendFoeEntry[pageSize];
        for (int i = 0; i < pageSize; ++i) {
            // Copies the slice starting at position; the clamps above keep i + position below the
            // list length.
            cachedEntries[i] = allEntries[i + position];
        }
        // Later calls return this array until a scroll, tab switch or invalidateCache sets
        // modified again.
        modified = false;
        return cachedEntries;
    }

    private FriendFoeEntry[] GetAllEntries() {
        return isFriendTabActive ? GetFriendEntries() : GetFoesEntries();
    }

    private FriendFoeEntry[] GetFriendEntries() {
        FriendFoeEntry[] allies = connector.Friends;
        FriendFoeEntry inviteEntry = null;
        // One slot for the invite entry plus one per ally, with at least NumberOfEntries slots: 2
        // allies and five entries give [invite, ally, ally, test, test]; 7 allies give 8 slots.
        int numInvited = allies.Length + 1;
        if (numInvited < NumberOfEntries)
        {
            numInvited = NumberOfEntries;
        }
        FriendFoeEntry[] entries = new FriendFoeEntry[numInvited];
        if (inviteEntry != null) {
            entries[0] = inviteEntry;
        } else {
            entries[0] = new InvitePlayerFriendEntry();
        }
        // Slot i holds ally i-1, so allies keep their order after the invite slot.
        for (int i = 1; i < entries.Length; i++) {
            if (i <= allies.Length) {
                entries[i] = allies[i - 1];
            } else {
                entries[i] = new TestFriendEntry();
            }
        }
        return entries;
    }

    private FriendFoeEntry[] GetFoesEntries() {
        // The foes array is used as given; a shorter list yields a shorter page.
        return connector.Foes;
    }

    private void DisplayFriendFoeDetails(FriendFoeEntry entryToDisplayInfo) {
        // Draw the window
        FoeDetailsWindow.BackgroundWindow.Draw(FoeDetailsWindow.WindowPosition);
        // The frame is drawn in screen coordinates; every rect used after BeginGroup is relative
        // to WindowPosition.
        GUI.BeginGroup(FoeDetailsWindow.WindowPosition);

        DisplayIcon(entryToDisplayInfo.Icon);

        // Name
        GUI.Label(FoeDetailsWindow.NameRect, entryToDisplayInfo.Name, FoeDetailsWindow.NameGuiStyle);

        // Level
        GUI.Label(FoeDetailsWindow.LevelRect, "(Level " + entryToDisplayInfo.Level + ")", FoeDetailsWindow.LevelGuiStyle);

        // Description
        GUI.Label(FoeDetailsWindow.DescriptionRect, entryToDisplayInfo.Description, FoeDetailsWindow.DescriptionGuiStyle);

        //There is a differnce in gui depending if the challenger is a friend or not
        if (entryToDisplayInfo.IsFriend) {
            MainMenuBottomGUIConnector.AllyEntry ally = entryToDisplayInfo as MainMenuBottomGUIConnector.AllyEntry;

            bool Online = ally.fbAlly.Online;

            // When the ally is offline the button takes the disabled style and its click is
            // ignored, but it is still drawn.
            if (GUI.Button(FoeDetailsWindow.ChallengeButtonRect, "CHALLENGE", Online ? FoeDetailsWindow.ChallengeButtonGuiStyle : FoeDetailsWindow.ChallengeButtonDisabledGuiStyle) && Online) {
                connector.RequestDuelWithFriend(ally);
            }
            bool CanGift = ally.fbAlly.CanGiveAP();
            String buttonText = "GIVE AP";
            if (!CanGift) {
                // While gifting is not allowed the button shows the time to the next gift instead
                // of its label.
                buttonText = ally.fbAlly.getTimeToNextGiftString();
            }
            if (GUI.Button(FoeDetailsWindow.GiveAPButtonRect, buttonText , CanGift ? FoeDetailsWindow.GiveAPButtonGuiStyle : FoeDetailsWindow.GiveAPDisabledButtonGuiStyle)) {
                // The daily limit is checked before this ally's own state, so a press on a
                // disabled-looking button can still show the limit error.
                if (!friendsManager.CanGiftAllies()) {
                    popupService.DisplayError("You can only gift a max of 25 friends per day.");
                } else if (CanGift) {
                    connector.GiveAp(ally);
                }
            }       

        } else if (entryToDisplayInfo.Locked) {
            // Locked non-friend entries show only the message, with no fight button.
            GUI.Label(FoeDetailsWindow.LockedMsgRect, FoeDetailsWindow.LockedMsg, FoeDetailsWindow.LockedMsgGuiStyle);
        } else {
            bool hasEnoughAp = charactersDataContainer.ActivePlayer.PlayerCommonData.Ap >= costToBattleAI;

            // The button looks disabled when AP is short or a fight has started, yet a press with
            // too little AP still shows the need-AP popup.
            String buttonStyle = hasEnoughAp && !startedGame ? FoeDetailsWindow.FightButtonGuiStyle : FoeDetailsWindow.GiveAPDisabledButtonGuiStyle;
            GUI.DrawTexture(FoeDetailsWindow.FightButtonCostImage, Textures.ApImage);
            GUI.Label(FoeDetailsWindow.FightButtonCostValue, costToBattleAI.ToString(), FoeDetailsWindow.FightCostValueStyle);
            if (GUI.Button(FoeDetailsWindow.FightButtonRect, "FIGHT!", buttonStyle) && !startedGame) {
                // Checks run in order: enough AP, then at least one equipped skill, then the fight
                // request.
                if (!hasEnoughAp) {
                    popupService.DisplayNeedAp();
                } else if(charactersDataContainer.ActivePlayer.GetEquippedSkills().Count == 0) {
                    popupService.DisplayError(MainMenuGUIConnector.NEED_EQUIPPED_SKILLS_ERROR);
                } else {
                    // Set before FightRequested so later presses, in this pass or later ones, do
                    // nothing.
                    startedGame = true;
                    MainMenuTutorial.NotifyClickAction(MenuClickAction.FIGHT_AI);

                    connector.FightRequested(entryToDisplayInfo);
                    // this. reaches the field because the parameter has the same name; the window
                    // closes on the next pass, while the rest of this call keeps drawing with the
                    // parameter.
                    this.entryToDisplayInfo = null; //close the gui            
                }
            }
        
        }
        // Close button
        if(GUI.Button(FoeDetailsWindow.CloseBtnRect, "", FoeDetailsWindow.CloseBtnGuiStyle)
                && GameObject.Find("MainMenuTutorial") == null ){
             // Reached only when the close button is pressed and no tutorial object exists.
             this.entryToDisplayInfo = null;
        }
        GUI.EndGroup();
    }

    private void DisplayIcon(Texture icon) {
        FoeDetailsWindow.InnerWindow.Draw(FoeDetailsWindow.IconRect);
        // The icon is inset one pixel inside the inner frame: an IconRect at (20, 30) puts it at
        // (21, 31), drawn at its own size.
        Vector2 innerPos = new Vector2(FoeDetailsWindow.IconRect.x + 1, FoeDetailsWindow.IconRect.y + 1);
        DrawTexture(innerPos, icon);
    }

    private void DrawTexture(Vector2 position, Texture texture) {
        // Textures are drawn at their native pixel size, not scaled to a given rect.
        GUI.DrawTexture(new Rect(position.x, position.y, texture.width, texture.height), texture);
    }

    private GUIStyle GetInvisibleButtonStyle() {
        // A new GUIStyle has no background textures, so the button is invisible but still takes
        // clicks over its rect.
        GUIStyle invisibleButton = new GUIStyle();
        return invisibleButton;
    }

    /// <summary>
    /// Inspector-set textures; FriendBgNormal's width and height also set every entry's size, and
    /// FriendsTab's set the tab group's size.
    /// </summary>
    [Serializable]
    public class TexturesGroup {
        public Texture2D Background;

        public Texture2D FriendsTab;
        public Texture2D FoesTab;

        public Texture2D FriendBgNormal;
        public Texture2D FriendBgUp;
        public Texture2D InviteFriendBg;
        public Texture2D FriendOffline;

        public Texture2D FoeBgNormal;
        public Texture2D FoeBgUp;
        public Texture2D FoeLocked;

        public Texture2D ApImage;
    }


    /// <summary>
    /// The scroll button offsets and TabsOffset are relative to the background group,
    /// FriendFoesGroup to the tab group, the icon, name, level and status offsets to each entry,
    /// and the three mailbox and world-map rects to the screen.
    /// </summary>
    [Serializable]
    public class PositionGroup {
        public Vector2 TabsOffset;
        public Rect FriendFoesGroup;

        public float EntriesGap;

        public Vector2 IconOffset;

        public Vector2 PrevButtonsOffset;
        public Vector2 NextButtonsOffset;
        public float ScrollButtonsVerticalGap;

        public Vector2 NameOffset;
        public Vector2 LevelOffset;
        public Vector2 StatusOffset;

        public Rect MailBoxInfo;
        public Rect MailBoxCountInfo;
        public Rect WorldMapInfo;

        public Vector2 IndicatorPosition;
    }
    /// <summary>
    /// Style names resolved in guiSkin, since GUI.skin is set to it before drawing.
    /// </summary>
    [Serializable]
    public class GUIStylesGroup {
        public string PrevBtnGuiStyle = "Btn_Prev";
        public string NextButtonGuiStyle = "Btn_Next";
        public string BegButtonGuiStyle = "Btn_Beg";
        public string EndButtonGuiStyle = "Btn_End";

        public string NameGuiStyle = "Name";
        public string LevelGuiStyle = "Level";

        public string OnlineStyle = "Online";
        public string OfflineStyle = "Offline";

        public string InviteStyle = "Invite";
    }

    /// <summary>
    /// Every rect except WindowPosition is relative to the window, because they are used inside its
    /// group.
    /// </summary>
    [Serializable]
    public class FoeDetailsWindowGroup {
        public WindowFrameGUI BackgroundWindow;
        public WindowFrameGUI InnerWindow;

        public Rect WindowPosition;

        public Rect IconRect;
        public Rect NameRect;
        public Rect LevelRect;
        public Rect DescriptionRect;

        public string NameGuiStyle;
        public string DescriptionGuiStyle;
        public string LevelGuiStyle;

        public Rect FightButtonCostImage;
        public Rect FightButtonCostValue;
        public string FightCostValueStyle = "Locked-msg";
        public string FightButtonGuiStyle = "Button";
        public string FightButtonDisabledGuiStyle = "LongButtonDisabled";
        public Rect FightButtonRect;


        public Rect LockedMsgRect;
        public string LockedMsgGuiStyle = "Locked-msg";
        public string LockedMsg = "This challenger is still unlocked.";

        public Rect CloseBtnRect;
        public string CloseBtnGuiStyle = "Close-Btn";

        public Rect ChallengeButtonRect;
        public string ChallengeButtonGuiStyle = "LongButton";
        public string ChallengeButtonDisabledGuiStyle = "LongButtonDisabled";

        public Rect GiveAPButtonRect;
        public string GiveAPButtonGuiStyle = "LongButton";
        public string GiveAPDisabledButtonGuiStyle = "LongButtonDisabled";
    }


    /// <summary>
    /// Both rects are relative to the background group.
    /// </summary>
    [Serializable]
    public class StatsGroup {
        public Rect battlesPosition;
        public Rect winsPosition;
    }


    /// <summary>
    /// Only records the entry; the window appears on the next OnGUI pass, after the tutorial is
    /// told of the click.
    /// </summary>
    internal void DisplayFriendFoeWindow(FriendFoeEntry entry) {
        MainMenuTutorial.NotifyClickAction(MenuClickAction.LEFT_CHALLENGER_SLOT);
        entryToDisplayInfo = entry;
    }

    /// <summary>
    /// The next GetEntriesToDisplay call rebuilds the page from the connector's current lists,
    /// keeping position and clamping it again.
    /// </summary>
    internal void invalidateCache() {
        this.modified = true;
    }
}
