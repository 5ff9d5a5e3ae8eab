/*
 * Parameterless handler type used by MissionService for mission cache updates.
 */
namespace CalvoTra.DuelingBlades.Missions
{
    public delegate void UpdateMissionCacheEvent();
}
