/*
 * Maps a winner id and the local player's battlefield index to a result: -1 is checked first and
 * means TIE, an equal index means VICTORY, and anything else means DEFEAT.
 */
namespace CalvoTra.DuelingBlades.BattleRoom
{
    public static class BattleResultStatusUtil
    {
        public static BattleResultStates GetBattleResult(sbyte winenrId, byte playerId)
        {
            BattleResultStates result;
            if (winenrId == -1)
            {
                result = BattleResultStates.TIE;
            }
            else if (winenrId == playerId)
            {
                result = BattleResultStates.VICTORY;
            }
            else
            {
                result = BattleResultStates.DEFEAT;
            }
            return result;
        }
    }
}
