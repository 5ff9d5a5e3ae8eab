/*
 * Fills a leaderboard row's five labels from one TopRankInfo, turning each field into text and
 * adding a percent sign to the win rate.
 */
using CalvoTra.DuelingBlades.Rank.PacketData;
using UnityEngine;

public class LeaderBoardEntry : MonoBehaviour
{
    public UILabel rank;
    public UILabel name;
    public UILabel bp;
    public UILabel level;
    public UILabel winPercent;

    public void SetValues(TopRankInfo info)
    {
        rank.text = info.Rank.ToString();
        name.text = info.Name.ToString();
        bp.text = info.Bp.ToString();
        level.text = info.Level.ToString();
        winPercent.text = info.WinPercentage.ToString() + "%";
    }

}
