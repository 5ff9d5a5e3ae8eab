/*
 * Matches a menu click and gives the delay before the next tutorial state.
 */
namespace CalvoTra.DuelingBlades.Tutorial.MainMenu.Actions
{
	public interface MainMenuClickAction
	{
		bool IsClickAction (MenuClickAction clickAction);
		float DelayNextState {get;}
	}
}
