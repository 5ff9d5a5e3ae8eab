using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CalvoTra.Duelingblades.Network;
using CalvoTra.Duelingblades.Friends;
using CalvoTra.DuelingBlades.Friends;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Rank.PacketData;
using CalvoTra.UnityCommons.Util;
using Object = UnityEngine.Object;

namespace CalvoTra.DuelingBlades.Rank {

    /// <summary>
    /// Serves world and weekly leaderboards from a per-type cache that is wiped once the server
    /// timestamp is older than the update interval; friends are ranked locally.
    /// </summary>
    public class RankServiceImpl : RankService {

        /// <summary>
        /// Initial upper bound on indexes per board until a short page reveals the real end.
        /// </summary>
        private static readonly int MAX_RANK_INDEX = 100;
        private static readonly TopAlliesComparison TOP_ALLY_COMPARER = new TopAlliesComparison();

        /// <summary>
        /// Measured in DateTime ticks of 100 ns, so 3,000,000,000 ticks is 300 seconds, five
        /// minutes.
        /// </summary>
        private static readonly long SERVER_UPDATE_INTERVAL = 3000000000L;
        /// <summary>
        /// Page size the server answers with; a page shorter than this marks the end of the board.
        /// </summary>
        private static readonly int PLAYERS_PER_REQUEST = 60; // Number of players per request


        public RankServiceCallbacks rankServiceCallbacks;
        public IServerConnectionService serverConnectionService;
        public FriendsManager friendsManager;
        public CharactersDataContainer charactersDataContainer;

        public event OnReceivedLeaderboardInfo OnReceivedLeaderboardInfo;
        public event OnReceivedPlayerRankInfo OnReceivedPlayerRankInfo;


        private LeaderboardInfoRequest leaderboardInfoRequest = null;

        private DateTime serverLastUpdatedTime = new DateTime();
        /// <summary>
        /// Keyed by zero-based position, i.e. rank minus one.
        /// </summary>
        private readonly Dictionary<RankInfoType, SortedList<int, TopRankInfo>> cachedLeaderboard = new Dictionary<RankInfoType, SortedList<int, TopRankInfo>>();
        private readonly Dictionary<RankInfoType, int> cachedMaxIndex = new Dictionary<RankInfoType, int>();
        private readonly PlayerRankInfo playerRankInfo = new PlayerRankInfo();

        public void Init() {
            // Must run before any request, since lookups index these dictionaries for every
            // RankInfoType.
            resetCachedBoards();

            rankServiceCallbacks.OnReceivedLeaderboardInfo += UpdateLeaderboard;
            rankServiceCallbacks.OnReceivedPlayerRank += UpdatePlayerRank;
        }

        private void resetCachedBoards() {
            // Also run on cache expiry, so every board and its max index return to their initial
            // state together.
            foreach (var rankInfoType in Enum.GetValues(typeof (RankInfoType))) {
                cachedLeaderboard[(RankInfoType) rankInfoType] = new SortedList<int, TopRankInfo>();
                cachedMaxIndex[(RankInfoType) rankInfoType] = MAX_RANK_INDEX;
            }
        }

        public DateTime ServerLastUpdatedTime {
            get { return serverLastUpdatedTime; }
        }


        private class LeaderboardInfoRequest {
            public readonly int StartIndex;
            public readonly int EndIndex;

            public LeaderboardInfoRequest(int startIndex, int endIndex) {
                StartIndex = startIndex;
                EndIndex = endIndex;
            }
        }



        /// <summary>
        /// Relies on leaderboardInfoRequest set by RequestLeaderboardPage; a packet arriving with
        /// no pending request fails on its indexes.
        /// </summary>
        private void UpdateLeaderboard(LeaderboardInfo leaderBoardInfo, TopRankInfo[] topRankInfos, long lastUpdatedTime) {
            serverLastUpdatedTime = DateUtil.GetEpocDateTime(lastUpdatedTime);
            Debug.Log("Setting server last updated time: "+ serverLastUpdatedTime+" From milliseconds from server: "+lastUpdatedTime);
            var cache = cachedLeaderboard[leaderBoardInfo.RankInfoType];
            foreach (var topRankInfo in topRankInfos)
                cache[(int) topRankInfo.Rank - 1] = topRankInfo;

            // A short non-empty page is the last one, so the true end becomes the highest cached
            // key plus one; an empty page leaves the bound unchanged.
            if (topRankInfos.Length < PLAYERS_PER_REQUEST && topRankInfos.Length > 0)
                cachedMaxIndex[leaderBoardInfo.RankInfoType] = cache.Keys.Max() + 1;

            // After a full page, a request reaching past the cache asks for the next page first.
            if (topRankInfos.Length == PLAYERS_PER_REQUEST && cache.Keys.Max() + 1 < Math.Min(leaderboardInfoRequest.EndIndex, cachedMaxIndex[leaderBoardInfo.RankInfoType])) {
                serverConnectionService.RequestLeaderboardPage(leaderBoardInfo.RankInfoType, (byte)Mathf.Floor((cache.Keys.Max() + 1) / PLAYERS_PER_REQUEST));
                return;
            }

            if (OnReceivedLeaderboardInfo != null)
                OnReceivedLeaderboardInfo(GetDisplayList(leaderBoardInfo.RankInfoType, leaderboardInfoRequest.StartIndex, leaderboardInfoRequest.EndIndex), true);
            leaderboardInfoRequest = null;
        }

        private void UpdatePlayerRank(long worldRank, long weekRank, long lastUpdatedTime) {
            serverLastUpdatedTime = DateUtil.GetEpocDateTime(lastUpdatedTime);
            playerRankInfo.WorldRank = worldRank;
            playerRankInfo.WeekRank = weekRank;
            // Friend rank is only computed once, while still zero and when there are allies to
            // compare.
            if (playerRankInfo.FriendsRank == 0 && friendsManager.GetAllies().Count > 0)
                updateFriendRank();
            
            if (OnReceivedPlayerRankInfo != null)
                OnReceivedPlayerRankInfo(playerRankInfo, true);
        }

        public bool RequestPlayerRankInfo() {
            // Calling needServerUpdate also clears the leaderboard caches when they have expired.
            bool needServerUpdate = this.needServerUpdate() || playerRankInfo.WorldRank == 0;

            // Returns true when the answer will come later via the event, false when it was raised
            // immediately from cached data.
            if (needServerUpdate)
                serverConnectionService.RequestPlayerRankInfo();
            else if(OnReceivedPlayerRankInfo != null)
                OnReceivedPlayerRankInfo(playerRankInfo, false);

            return needServerUpdate;
        }

        public bool RequestLeaderboardPage(RankInfoType rankInfoType, int index, int count) {
            bool needServerUpdate = false;

            // Only logs; the new request still overwrites the pending one.
            if (leaderboardInfoRequest != null)
                Debug.LogError("Not allowed to make multiple requests to rankservice while it is fetching data from server!");
            
            // Page number times page size, e.g. index 2, count 20 gives entries 40 to 59 (end
            // exclusive).
            int startIndex = index * count;
            int endIndex = startIndex + count;


            if (rankInfoType == RankInfoType.FRIENDS) {
                // We cannot store the friends leaderboard, since it will have to update every time the player gets a new friend
                var topRankInfos = createTopFriendsList(startIndex, endIndex);
                if (OnReceivedLeaderboardInfo != null)
                    OnReceivedLeaderboardInfo(topRankInfos, true);
            }else {
                int maxIndex = cachedMaxIndex[rankInfoType];
                var cache = cachedLeaderboard[rankInfoType];

                // Refetch when the cache is empty, the cached entries end before the requested end
                // and the board's, or the start precedes the first cached entry.
                bool missingFromCacheRange = cache.Count == 0 || cache.Keys.Max() + 1 < Math.Min(endIndex, maxIndex) || startIndex < cache.Keys.Min();

                needServerUpdate =  this.needServerUpdate() || missingFromCacheRange;
                if (needServerUpdate) {
                    leaderboardInfoRequest = new LeaderboardInfoRequest(startIndex, endIndex);
                    // Server pages hold 60 entries, so start 130 requests page 2; the byte cast
                    // limits the page number to 255.
                    serverConnectionService.RequestLeaderboardPage(rankInfoType, (byte)Mathf.Floor(startIndex/ PLAYERS_PER_REQUEST));
                } else if (OnReceivedLeaderboardInfo != null) {
                    var topRankInfos = GetDisplayList(rankInfoType, startIndex, endIndex);
                    OnReceivedLeaderboardInfo(topRankInfos, false);
                }
            }

            return needServerUpdate;
        }

        /// <summary>
        /// Rank is one plus the number of allies with strictly higher Bp; ties rank the player
        /// first.
        /// </summary>
        void updateFriendRank() {
            var player = charactersDataContainer.ActivePlayer.PlayerCommonData;
            
            var ranking = friendsManager.GetAllies().ToList();
            ranking.Sort(TOP_ALLY_COMPARER);


            int rank = 1;
            foreach (var ally in ranking) {
                if (player.Bp >= ally.Bp) {
                    break;
                }
                rank++;
            }
            playerRankInfo.FriendsRank = rank;
        }

        /// <summary>
        /// Builds the friends page with the player inserted before the first ally whose Bp does not
        /// exceed the player's, or last on the board's last page when every ally's exceeds it; that
        /// also sets FriendsRank.
        /// </summary>
        private TopRankInfo[] createTopFriendsList(int startIndex, int endIndex) {
            List<TopRankInfo> topRankInfos = new List<TopRankInfo>();
            var ranking = friendsManager.GetAllies().ToList();
            
            if (ranking.Count > 0) {
                ranking.Sort(TOP_ALLY_COMPARER);

                // The player's extra entry can make the returned page one longer than endIndex
                // minus startIndex.
                endIndex = Math.Min(endIndex, ranking.Count); // Ensure that we do not request cards that do not exist
                startIndex = Math.Min(startIndex, endIndex); // A page past the last ally is empty
                var player = charactersDataContainer.ActivePlayer.PlayerCommonData;

                // The player stands on an earlier page when the ally before this page has no more Bp.
                bool isPlayerDisplayed = startIndex > 0 && player.Bp >= ranking[startIndex - 1].Bp; // Check if the player has been added to the return list
                // Ranks continue from the page start, one further after the player, so the second
                // page of 20 starts at rank 21, or 22 when the player stood on the first.
                int rank = isPlayerDisplayed ? startIndex + 2 : startIndex + 1;

                foreach (var ally in ranking.GetRange(startIndex, endIndex - startIndex)) {
                    if (!isPlayerDisplayed && player.Bp >= ally.Bp) {
                        isPlayerDisplayed = true;
                        playerRankInfo.FriendsRank = rank;
                        TopRankInfo myTopRankInfo = new TopRankInfo {Bp = player.Bp, Level = player.Level, Name = player.Name, Rank = rank++, WinPercentage = (byte) charactersDataContainer.ActivePlayer.BattleStats.WinPercent};
                        topRankInfos.Add(myTopRankInfo);
                    }
                    TopRankInfo topRankInfo = new TopRankInfo{Bp = ally.Bp, Level = ally.Level, Name = ally.FriendInfo.Name, Rank = rank++};
                    topRankInfos.Add(topRankInfo);
                }
                if (startIndex < endIndex && endIndex == ranking.Count && player.Bp < ranking[endIndex - 1].Bp) {
                    playerRankInfo.FriendsRank = rank;
                    topRankInfos.Add(new TopRankInfo {Bp = player.Bp, Level = player.Level, Name = player.Name, Rank = rank, WinPercentage = (byte) charactersDataContainer.ActivePlayer.BattleStats.WinPercent});
                }
            }

            return topRankInfos.ToArray();
        }

        /// <summary>
        /// The returned range ends at the passed endIndex, the end of the cached entries or the
        /// board's max index, whichever comes first.
        /// </summary>
        private TopRankInfo[] GetDisplayList(RankInfoType rankInfoType, int indexStart, int endIndex) {
            int maxIndex = cachedMaxIndex[rankInfoType];
            var cache = cachedLeaderboard[rankInfoType];
            endIndex = Math.Min(endIndex, cache.Count > 0 ? cache.Keys.Max() + 1 : 0);
            int endIndexTruncated = Math.Min(endIndex, maxIndex);
            int range = endIndexTruncated - indexStart;
            TopRankInfo[] topRankInfos;
            
            if (cache.Count > 0) {
                topRankInfos = new TopRankInfo[range];
                int index = 0;
                for (int i = indexStart; i < endIndexTruncated; i++) {
                    topRankInfos[index++] = cache[i];
                }
            } else {
                topRankInfos = new TopRankInfo[0];
            }
            return topRankInfos;
        }


        private bool needServerUpdate() {
            // Compares against the server's last update time, not the time of the local request.
            var needServerUpdate = DateTime.UtcNow.Ticks > serverLastUpdatedTime.Ticks + SERVER_UPDATE_INTERVAL;
            if (needServerUpdate)
                resetCachedBoards();
            return needServerUpdate;
        }

        /// <summary>
        /// Sorts allies by descending Bp.
        /// </summary>
        private class TopAlliesComparison : Comparer<FbAlly> {
            public override int Compare(FbAlly x, FbAlly y) {
                return y.Bp - x.Bp;
            }
        }
    }
}
