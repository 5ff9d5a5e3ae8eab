/*
 * Keys for main menu GUI styles: tabs, headquarter text, mission list and detail elements, paging
 * buttons, reward icon and back button.
 */
namespace CalvoTra.DuelingBlades.MainMenu.gui
{
    public enum MainMenuStyle
    {
        SELECTED_TAB, UNSELECTED_TAB, CLOSE_BUTTON, HEADQUARTER_TEXT, MISSION_TITLE_TEXT,
        MISSION_COMMAND_BUTTON, MISSION_PERCENT_TEXT, PAGE_INFO_TEXT, PAGE_LEFT_BUTTON, PAGE_RIGHT_BUTTON,
        MISSION_DESCRIPTION_TITLE, MISSION_INFO_TEXT, MISSION_OBJECTIVES_TEXT, REWARD_ICON, BACK_BUTTON
    }
}
