/*
 * Handles the server's player rank packet by logging the world and week ranks and passing them,
 * with the update time, to the shared RankServiceCallbacks, whose event RankServiceImpl uses to
 * store them.
 */
using UnityEngine;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Rank;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.Duelingblades.Rank.SM {

    public class SM_PLAYER_RANK_INFO_REQUEST : ServerRequestImpl<SM_PLAYER_RANK_INFO> {

        private readonly RankServiceCallbacks rankServiceCallbacks = DuelingBladesInjector.RankServiceCallbacks;

        protected override void run(SM_PLAYER_RANK_INFO serverPacket) {
            Debug.Log("Received player rank info: worldRank=" + serverPacket.WorldRank + ", weekRank=" + serverPacket.WeekRank);
            rankServiceCallbacks.UpdatePlayerRank(serverPacket.WorldRank, serverPacket.WeekRank, serverPacket.LastUpdateTime);
        }
    }
}
