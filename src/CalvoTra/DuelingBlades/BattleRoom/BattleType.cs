/*
 * Kind of battle: normal, or a challenge or practice against an NPC.
 */
namespace CalvoTra.DuelingBlades.BattleRoom
{
    public enum BattleType
    {
        NORMAL, PLAYER_VS_NPC_CHALLENGE, PLAYER_VS_NPC_PRACTICE
    }
}
