/*
 * Callback handed the new level; it is the type of PlayerService.OnSkillSlotUnlocked.
 */
namespace CalvoTra.DuelingBlades.Player
{
    public delegate void OnSkillSlotUnlocked(byte newLevel);
}
