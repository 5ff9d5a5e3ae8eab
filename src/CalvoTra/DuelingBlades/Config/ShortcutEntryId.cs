/*
 * Ids for shortcut entries: values 1 to 8 are skill slots, 9 to 11 are battle actions, and 12 to
 * 14 are buttons, each numbered explicitly.
 */
namespace CalvoTra.DuelingBlades.Config
{
    public enum ShortcutEntryId
    {
        SKILL_SLOT_1 = 1,
        SKILL_SLOT_2 = 2,
        SKILL_SLOT_3 = 3,
        SKILL_SLOT_4 = 4,
        SKILL_SLOT_5 = 5,
        SKILL_SLOT_6 = 6,
        SKILL_SLOT_7 = 7,
        SKILL_SLOT_8 = 8,
        ACTION_MOVE = 9,
        ACTION_ATTACK = 10,
        ACTION_CHARGE = 11,
        BUTTON_CONFIRM = 12,
        BUTTON_RESET = 13,
        BUTTON_NO_ATTACK = 14
    }
}
