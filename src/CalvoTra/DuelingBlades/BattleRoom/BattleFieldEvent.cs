/*
 * Events that drive a battle's flow, from ready and fight through turns, pauses and the finish.
 */
namespace CalvoTra.DuelingBlades.BattleRoom
{
    public enum BattleFieldEvent
    {
        // Server Events
        READY_MESSAGE,
        FIGHT_MESSAGE,
        START_TURN,
        PAUSE_BATTLE,
        BATTLE_FINISHED,

        // Local Events
        ACTIONS_REGISTERED
    }
}
