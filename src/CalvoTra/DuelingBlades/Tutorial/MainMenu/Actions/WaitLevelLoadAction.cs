using CalvoTra.DuelingBlades.Tutorial.Click;

namespace CalvoTra.DuelingBlades.Tutorial.MainMenu.Actions
{
	/// <summary>
	/// A step that waits for the next level load; TutorialManager finishes it when the level has
	/// loaded.
	/// </summary>
	public class WaitLevelLoadAction : TutorialStateImpl<ActionTemplate>
	{
		public WaitLevelLoadAction(ActionTemplate template) : base(template)
		{
		}
	}
}
