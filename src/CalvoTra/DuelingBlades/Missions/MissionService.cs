/*
 * Exposes an UpdateMissionCacheEvent that listeners can subscribe to.
 */
namespace CalvoTra.DuelingBlades.Missions
{
    public interface MissionService
    {
        event UpdateMissionCacheEvent OnUpdateMissionCacheEvent;
    }
}
