/*
 * Callback handed the new PlayerClass; it is the type of PlayerService.OnClassChanged.
 */
namespace CalvoTra.DuelingBlades.Player
{
    public delegate void OnClassChange(PlayerClass playerClass);
}
