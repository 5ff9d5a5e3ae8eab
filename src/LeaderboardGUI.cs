/*
 * Immediate-mode leaderboard panel. It draws one tab per RankInfoType value, column headers, two
 * frames, a page of up to 15 rank rows, the player's own row and page arrows. Init must run before
 * Draw: it stores the arrow and page-number layout, fills placeholder rows, subscribes to
 * RankService events and requests data. Each request sets a loading flag. The matching RankService
 * callback stores the data and clears the flag, and Draw then shows rows instead of "Loading ...".
 * OnDestroy removes the subscriptions.
 */
using System;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Rank;
using CalvoTra.UnityCommons.Util;
using CalvoTra.UnityCommons.Util.Window;
using CalvoTra.DuelingBlades.Player;
using UnityEngine;
using CalvoTra.DuelingBlades.Rank.PacketData;

public class LeaderboardGUI : MonoBehaviour
{
    /// <summary>
    /// The nested classes are Serializable so their rects and positions can be set in the Unity
    /// inspector.
    /// </summary>
    [Serializable]
    public class PageInfo
    {
        public Rect InnerWindowFrameInfo;

        //headers
        public Rect SelfRankFrameInfo;

        public Vector2 SelfRankPosition;

        //Top Ranks
        public Vector2 StartItems;
        public Rect TopRanksLoadingText;
        public Rect LastUpdateInfo;
        public Rect InitialTopRankInfo;
    }

    [Serializable]
    public class TabInfo
    {
        public Rect InitialTabInfo;
    }

    [Serializable]
    public class WindowInfo
    {
        public Rect BPInfo;
        public Rect LevelInfo;

        public Rect NameInfo;

        //The headers
        public Rect RankInfo;
        public Rect WinPercentageInfo;
    }

    /// <summary>
    /// This value is both the page size sent to the service and the test for whether a next page
    /// may exist.
    /// </summary>
    private static readonly int ITEMS_PER_PAGE = 15;
    private readonly List<WindowItem> currentPageItems = new List<WindowItem>();
    /// <summary>
    /// Caps the right arrow and is always shown as the page-count denominator, whatever the service
    /// returns.
    /// </summary>
    private static readonly int MAX_PAGES = 100;

    private CharactersDataContainer charactersDataContainer = DuelingBladesInjector.CharactersDataContainer;
    private int currentPage = 1;
    public WindowFrameGUI InnerWindowFrame;
    public PageInfo InnerWindowFrameInfo;
    private bool isLoadingMyRank;

    private bool isLoadingTopRanks;
    public WindowInfo leagueWindowInfo;
    /// <summary>
    /// Set only by Init. drawPageNumbers reads its arrow and page-number rects.
    /// </summary>
    private HeadQuartersGUI.MissionPageInfo missionPageInfo;
    /// <summary>
    /// Stored by the UpdatePlayerInfo callback. getPlayerRankInfo reads the rank for the selected
    /// tab from it.
    /// </summary>
    private PlayerRankInfo playerRankInfo;
    private RankService rankService = DuelingBladesInjector.RankService;
    public RankInfoType selectedRankTab;

    public float RankItemHeight = 18;
    public float RankRowPadding = 2;

    public bool Initialized;
    public TabInfo InitialTabInfo;
    public WindowFrameGUI SelfRankFrame;

    /// <summary>
    /// Call once before Draw. Without it missionPageInfo is unset and no callbacks are registered.
    /// </summary>
    public void Init(HeadQuartersGUI.MissionPageInfo missionPageInfo)
    {
        this.missionPageInfo = missionPageInfo;

        setupPageWindow();

        if (rankService != null)
        {
            Debug.Log("Registering callbacks!");
            rankService.OnReceivedLeaderboardInfo += OnReceivedLeaderboardInfo;
            rankService.OnReceivedPlayerRankInfo += UpdatePlayerInfo;

            updateBoard();
        }

        Debug.Log("Initialized Leaderboard GUI");
        Initialized = true;
    }

    private void OnDestroy()
    {
        if (rankService != null)
        {
            rankService.OnReceivedLeaderboardInfo -= OnReceivedLeaderboardInfo;
            rankService.OnReceivedPlayerRankInfo -= UpdatePlayerInfo;
        }
    }

    /// <summary>
    /// Fills the page with 15 copies of one sample entry, with row 7 given the same flag that marks
    /// the player's own row. These rows are drawn only if no leaderboard request is pending, since
    /// a pending request shows "Loading ..." instead.
    /// </summary>
    private void setupPageWindow()
    {
        var topRankInfo = new TopRankInfo()
        {
            Rank = 1001,
            Name = "MyLongName",
            Bp = 1000000,
            Level = 23,
            WinPercentage = 66
        };

        for (int i = 0; i < ITEMS_PER_PAGE; i++)
        {
            currentPageItems.Add(new RankInfoWindowItem(topRankInfo, i == 7));
        }     
    }

    /// <summary>
    /// Order matters: tabs and headers first, then the frames, then the page content, which is
    /// drawn on top of the frames.
    /// </summary>
    public void Draw()
    {
        drawTabs();
        drawRankColumnNames();
        drawInnerWindow();
        drawPage();
    }

    private void drawTabs()
    {
        int i = 0;
        foreach (
            RankInfoType rankTabSpriteIndex in Enum.GetValues(typeof (RankInfoType)))
        {
            // Custom style 0 marks the selected tab and style 1 every other tab.
            int guiIndex = selectedRankTab == rankTabSpriteIndex ? 0 : 1;
            // Tabs sit side by side with i incremented inside the expression. With width 80, the
            // third tab (i = 2) is at x + 160 - 2.
            if (GUI.Button(
                new Rect(InitialTabInfo.InitialTabInfo.x + (InitialTabInfo.InitialTabInfo.width*i++) - 2, InitialTabInfo.InitialTabInfo.y,
                    InitialTabInfo.InitialTabInfo.width,
                    InitialTabInfo.InitialTabInfo.height), StringUtil.FormatFirstUpperCaseOnly(rankTabSpriteIndex.ToString()),
            GUI.skin.customStyles[guiIndex
                ]))
            {
                // Changing tabs resets to page 1 and requests both the player's rank and the board
                // for the new tab.
                currentPage = 1;
                selectedRankTab = rankTabSpriteIndex;
                updateBoard();
            }
        }
    }

    private void updateBoard()
    {
        updateMyRank();
        updateLeaderboard();
    }

    private void drawRankColumnNames()
    {
        GUI.Label(leagueWindowInfo.RankInfo, "Rank",
            GUI.skin.GetStyle("LEAGUE_COLUMN_NAME_TEXT"));

        GUI.Label(leagueWindowInfo.NameInfo, "Name",
            GUI.skin.GetStyle("LEAGUE_COLUMN_NAME_TEXT"));
        GUI.Label(leagueWindowInfo.BPInfo, "BP", GUI.skin.GetStyle("LEAGUE_COLUMN_NAME_TEXT"));
        GUI.Label(leagueWindowInfo.LevelInfo, "Level",
            GUI.skin.GetStyle("LEAGUE_COLUMN_NAME_TEXT"));
        GUI.Label(leagueWindowInfo.WinPercentageInfo, "Win %",
            GUI.skin.GetStyle("LEAGUE_COLUMN_NAME_TEXT"));
    }

    private void drawInnerWindow()
    {
        // Draw inner windowframe
        InnerWindowFrame.Draw(InnerWindowFrameInfo.InnerWindowFrameInfo);

        //draw self rank info
        SelfRankFrame.Draw(InnerWindowFrameInfo.SelfRankFrameInfo);

        // The server's last-update time is shown in local short-time format.
        GUI.Label(InnerWindowFrameInfo.LastUpdateInfo, "Last Updated: " + rankService.ServerLastUpdatedTime.ToLocalTime().ToShortTimeString(), GUI.skin.GetStyle("LAST_UPDATED_TEXT"));
    }

    private void drawPage()
    {
        // Only the WEEKLY, WORLD and FRIENDS tabs have data. Any other RankInfoType shows "Coming
        // Soon!" and sends no page request.
        if (IsLeaderboardEnabled())
        {
            drawRankInfoMembers();
            drawPageInfo();
        }
        else
        {
            GUI.Label(InnerWindowFrameInfo.TopRanksLoadingText, "Coming Soon!",
              GUI.skin.GetStyle("HEAD_QUARTER_TEXT"));
        }
    }

    private void drawRankInfoMembers()
    {
        // A pending request takes precedence. An empty list after a response shows "No Rank
        // Info!".
        if (isLoadingTopRanks)
        {
            GUI.Label(InnerWindowFrameInfo.TopRanksLoadingText, "Loading ...",
                GUI.skin.GetStyle("HEAD_QUARTER_TEXT"));
        }
        else if (currentPageItems.Count == 0)
        {
            GUI.Label(InnerWindowFrameInfo.TopRanksLoadingText, "No Rank Info!",
              GUI.skin.GetStyle("HEAD_QUARTER_TEXT"));
        }
        else
        {
            for (int i = 0; i < currentPageItems.Count; i++)
            {
                WindowItem windowItem = currentPageItems[i];
                // Rows are stacked by RankItemHeight, with the padding added once rather than per
                // row. With the defaults, row 3 is at StartItems.y + 18*3 + 2 = StartItems.y + 56.
                windowItem.Draw(InnerWindowFrameInfo.StartItems.x,
                    InnerWindowFrameInfo.StartItems.y + RankItemHeight*i + RankRowPadding);
            }
        }
    }

    private void drawPageInfo()
    {
        // The player's own row is rebuilt from current player data on every draw call while no
        // rank request is pending.
        if (charactersDataContainer != null && !isLoadingMyRank)
        {
            getPlayerRankInfo().Draw(InnerWindowFrameInfo.SelfRankPosition.x,
                InnerWindowFrameInfo.SelfRankPosition.y);
        }
        else
        {
            GUI.Label(new Rect(InnerWindowFrameInfo.SelfRankPosition.x, InnerWindowFrameInfo.SelfRankPosition.y, 0, 0), "Loading...");
                
        }

        // The arrows are hidden while a page request is pending, so the page cannot change again
        // before the response arrives.
        if (!isLoadingTopRanks)
        {
            drawPageNumbers();
        }
    }

    private void drawPageNumbers()
    {
        //Left Arrow
        if (currentPage != 1)
        {
            if (GUI.Button(missionPageInfo.LeftArrowInfo.Rect, string.Empty,
                GUI.skin.GetStyle(missionPageInfo.LeftArrowInfo.StyleName)))
            {
                // currentPage changes before the response arrives. The new page's rows replace the
                // list in OnReceivedLeaderboardInfo.
                currentPage--;
                updateLeaderboard();
            }
        }

        //Right Arrow
        if (currentPage != (MAX_PAGES) && currentPageItems.Count == ITEMS_PER_PAGE)
        {
            if (GUI.Button(missionPageInfo.RightArrowInfo.Rect, string.Empty,
                GUI.skin.GetStyle(missionPageInfo.RightArrowInfo.StyleName)))
            {
                currentPage++;
                updateLeaderboard();
            }
        }

        GUI.Label(
            missionPageInfo.PageNumberInfo.Rect,
            "Page (" + currentPage + "/" + MAX_PAGES + ")",
            GUI.skin.GetStyle(missionPageInfo.PageNumberInfo.StyleName));
    }

    private void updateMyRank()
    {
        // The loading flag is set only when the service accepts the request. If it is refused, the
        // flag keeps its previous value.
        if (rankService.RequestPlayerRankInfo())
        {
            isLoadingMyRank = true;
        }
    }

    private void updateLeaderboard()
    {
        // Pages are 1-based in the UI and 0-based in the request, so page 1 asks for index 0.
        if (IsLeaderboardEnabled()&&
            rankService.RequestLeaderboardPage(selectedRankTab, currentPage - 1, ITEMS_PER_PAGE))
        {
            isLoadingTopRanks = true;
        }
    }

    private bool IsLeaderboardEnabled()
    {
        return selectedRankTab == RankInfoType.WEEKLY || selectedRankTab == RankInfoType.WORLD ||
               selectedRankTab == RankInfoType.FRIENDS;
    }

    /// <summary>
    /// Chooses the player's rank by tab. drawPage calls this only for the three enabled tabs, so
    /// the 9999 default and the error log cover any other enum value.
    /// </summary>
    private RankInfoWindowItem getPlayerRankInfo()
    {
        GamePlayer player = charactersDataContainer.ActivePlayer;
        PlayerCommonData playerCommonData = player.PlayerCommonData;

        long rank;

        switch (selectedRankTab)
        {
            case RankInfoType.WEEKLY:
                rank = playerRankInfo.WeekRank;
                break;
            case RankInfoType.WORLD:
                rank = playerRankInfo.WorldRank;
                break;
            case RankInfoType.FRIENDS:
                rank = playerRankInfo.FriendsRank;
                break;
            default:
                rank = 9999;
                Debug.LogError("Unsupported rank for player rank info");
                break;
        }

        var myInfo = new TopRankInfo
        {
            Rank = rank,
            Bp = playerCommonData.Bp,
            Level = playerCommonData.Level,
            Name = playerCommonData.Name,
            WinPercentage = (byte)player.BattleStats.WinPercent
        };

        // The separate own-rank row is always drawn without the own-row flag used in the board
        // list.
        return new RankInfoWindowItem(myInfo, false);
    }


    /// <summary>
    /// Stores the rank info and ends the own-rank loading state. The dataUpdated argument is not
    /// used.
    /// </summary>
    private void UpdatePlayerInfo(PlayerRankInfo playerRankInfo, bool dataUpdated)
    {
        this.playerRankInfo = playerRankInfo;
        isLoadingMyRank = false;
    }

    private void OnReceivedLeaderboardInfo(TopRankInfo[] topRankInfos, bool dataUpdated)
    {
        currentPageItems.Clear();
        // At most ITEMS_PER_PAGE entries are kept, even if more arrive. A shorter array leaves a
        // shorter list, which hides the right arrow.
        for (int i = 0; i < ITEMS_PER_PAGE && i < topRankInfos.Length; i++)
        {
            TopRankInfo topRankInfo = topRankInfos[i];   
            // The player's row is marked by name equality, so every entry whose name matches the
            // active player's name is marked.
            currentPageItems.Add(new RankInfoWindowItem(topRankInfo, 
                topRankInfo.Name == charactersDataContainer.ActivePlayer.PlayerCommonData.Name));
        }

        isLoadingTopRanks = false;
    }
}
