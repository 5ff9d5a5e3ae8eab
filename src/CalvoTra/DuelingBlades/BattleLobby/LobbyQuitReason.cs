/*
 * Reasons a player leaves a lobby: quit, kicked, disconnected or kicked idle.
 */
namespace CalvoTra.DuelingBlades.BattleLobby
{
    public enum LobbyQuitReason
    {
        QUIT,
        KICKED,
        DISCONNECTED,
        KICKED_IDLE
    }
}
