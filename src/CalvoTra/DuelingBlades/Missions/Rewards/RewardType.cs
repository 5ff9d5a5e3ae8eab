/*
 * Mission reward kinds: gold or experience.
 */
namespace CalvoTra.DuelingBlades.Missions.Rewards
{
    public enum RewardType
    {
        GOLD, XP
    }
}
