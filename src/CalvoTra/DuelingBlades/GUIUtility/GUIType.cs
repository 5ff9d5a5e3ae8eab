/*
 * Names the GUI screens: inn, menus, lobby, battle, class tree, login, startup and creation.
 */
namespace CalvoTra.DuelingBlades.GUIUtility
{
	public enum GUIType
	{
		Inn,
		MainMenu,
		Lobby,
		Battle,
		ClassTree,
        DevLoginN,
        StartUpGameMobile,
	    CharacterCreation
	}
}
