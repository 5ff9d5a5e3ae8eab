/*
 * Selects the leaderboard scope: friends, weekly, world or league.
 */
namespace CalvoTra.DuelingBlades.Rank
{
	public enum RankInfoType {
		FRIENDS, WEEKLY, WORLD, LEAGUE
	}
}
