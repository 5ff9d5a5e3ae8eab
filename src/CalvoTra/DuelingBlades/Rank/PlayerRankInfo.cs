/*
 * Holds a player's world, weekly and friends ranks, with no logic.
 */
namespace CalvoTra.DuelingBlades.Rank
{
	public class PlayerRankInfo {

		public long WorldRank;
		public long WeekRank;
		public int FriendsRank;

		public PlayerRankInfo(){}
	}
}
