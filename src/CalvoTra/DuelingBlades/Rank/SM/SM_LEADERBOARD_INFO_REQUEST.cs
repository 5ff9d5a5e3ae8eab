/*
 * Handles the server's leaderboard packet by logging its entry count and forwarding the board
 * info, entries and last update time to the shared RankServiceCallbacks. That raises the event
 * RankServiceImpl handles to fill its cache.
 */
using UnityEngine;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Rank;
using CalvoTra.DuelingBlades.Rank.PacketData;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.Duelingblades.Rank.SM {

    public class SM_LEADERBOARD_INFO_REQUEST : ServerRequestImpl<SM_LEADERBOARD_INFO> {

        private readonly RankServiceCallbacks rankServiceCallbacks = DuelingBladesInjector.RankServiceCallbacks;

        protected override void run(SM_LEADERBOARD_INFO serverPacket) {
            Debug.Log("Received rank information of length " + serverPacket.TopRankInfos.Length+ " for request "+serverPacket.LeaderboardInfo);
            rankServiceCallbacks.UpdateLeaderboard(serverPacket.LeaderboardInfo, serverPacket.TopRankInfos, serverPacket.LastUpdatedTime);
        }
    }
}
