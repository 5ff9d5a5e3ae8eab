/*
 * Relays rank data from the server packet handlers to subscribers. UpdatePlayerRank and
 * UpdateLeaderboard each raise their matching event with the arguments unchanged, and do nothing
 * when no handler is attached. RankServiceImpl subscribes in its Init, so replies arriving before
 * that are dropped.
 */
using CalvoTra.DuelingBlades.Rank.PacketData;

namespace CalvoTra.DuelingBlades.Rank {
    public class RankServiceCallbacks {

        public delegate void ReceivedLeaderboardInfo(LeaderboardInfo leaderBoardInfo, TopRankInfo[] topRankInfos, long lastUpdatedTime);
        public event ReceivedLeaderboardInfo OnReceivedLeaderboardInfo;

        public delegate void ReceivedUpdatePlayerRank(long worldRank, long weekRank, long lastUpdatedTime);
        public event ReceivedUpdatePlayerRank OnReceivedPlayerRank;

        public void UpdatePlayerRank(long worldRank, long weekRank, long lastUpdatedTime) {
            if (OnReceivedPlayerRank != null)
                OnReceivedPlayerRank(worldRank, weekRank, lastUpdatedTime);
        }

        public void UpdateLeaderboard(LeaderboardInfo leaderBoardInfo, TopRankInfo[] topRankInfos, long lastUpdatedTime) {
            if (OnReceivedLeaderboardInfo != null)
                OnReceivedLeaderboardInfo(leaderBoardInfo, topRankInfos, lastUpdatedTime);
        }
    }
}
