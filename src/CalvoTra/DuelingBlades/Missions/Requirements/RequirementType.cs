/*
 * Requirement kinds: a completed mission or a minimum level.
 */
namespace CalvoTra.DuelingBlades.Missions.Requirements
{
    public enum RequirementType
    {
        MISSION_COMPLETE, MIN_LEVEL
    }
}
