/*
 * Callback for the player's rank, with a flag saying whether the data was updated.
 */
using CalvoTra.DuelingBlades.Rank.PacketData;

namespace CalvoTra.DuelingBlades.Rank
{
	public delegate void OnReceivedPlayerRankInfo (PlayerRankInfo playerRankInfo, bool dataUpdated);
}
