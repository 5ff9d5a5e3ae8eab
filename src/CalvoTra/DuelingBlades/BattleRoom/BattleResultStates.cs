/*
 * Battle outcomes: defeat, victory or tie, each with or without time running out.
 */
namespace CalvoTra.DuelingBlades.BattleRoom
{
    public enum BattleResultStates
    {
        DEFEAT, VICTORY, TIMES_UP_DEFEAT, TIMES_UP_VICTORY, TIMES_UP_TIE, TIE
    }
}
