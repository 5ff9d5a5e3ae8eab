/*
 * Callback for a leaderboard page, with a flag saying whether the data was updated.
 */
using CalvoTra.DuelingBlades.Rank.PacketData;

namespace CalvoTra.DuelingBlades.Rank
{
	public delegate void OnReceivedLeaderboardInfo (TopRankInfo[] topRankInfos, bool dataUpdated);
}
