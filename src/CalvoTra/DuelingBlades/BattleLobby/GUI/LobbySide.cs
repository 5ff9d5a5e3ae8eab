/*
 * Side of the battle lobby screen: left or right.
 */
namespace CalvoTra.DuelingBlades.BattleLobby.GUI
{
    public enum LobbySide
    {
        LEFT,
        RIGHT
    }
}
