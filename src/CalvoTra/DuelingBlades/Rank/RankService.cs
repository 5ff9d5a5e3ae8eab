/*
 * Asks for the player's rank or a leaderboard page. Each request method returns only a bool, and
 * the rank data itself arrives later through the matching event.
 */
using System;

namespace CalvoTra.DuelingBlades.Rank
{
	public interface RankService
	{
		event OnReceivedLeaderboardInfo OnReceivedLeaderboardInfo;
		event OnReceivedPlayerRankInfo OnReceivedPlayerRankInfo;
		
		DateTime ServerLastUpdatedTime {get;}
		
		bool RequestPlayerRankInfo ();
		bool RequestLeaderboardPage (RankInfoType rankInfoType, int startIndex, int count);
	}
}
