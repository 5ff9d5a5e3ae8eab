/*
 * The two mission tabs: current and completed.
 */
namespace CalvoTra.DuelingBlades.Missions
{
    public enum MissionTabType { CURRENT, COMPLETED }
}
