/*
 * Main menu tutorial steps; COMPLETED is value zero, so an unset state reads as completed.
 */
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Settings;

namespace CalvoTra.DuelingBlades.MainMenu
{
    public enum MainMenuTutorialState
    {
        COMPLETED, HEADQUARTER_INTRO, TRAINER_HALL_INTRO, SKILL_EQUIP_INTRO, FIGHT_MEREK
    }
}
