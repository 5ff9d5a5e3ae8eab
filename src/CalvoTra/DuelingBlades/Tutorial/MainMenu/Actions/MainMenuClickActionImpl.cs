/*
 * Generic main-menu tutorial state that matches a menu click against the template's
 * MenuClickAction and passes through the template's delay before the next state.
 */
using System;
using CalvoTra.DuelingBlades.Tutorial.Click;

namespace CalvoTra.DuelingBlades.Tutorial.MainMenu.Actions
{
	public class MainMenuClickActionImpl<T> : TutorialStateImpl<T>, MainMenuClickAction where T : MainMenuClickActionTemplate
	{
		private static readonly string MAIN_MENU_CAMERA_OBJECT_NAME = "MainMenuCamera";

		public MainMenuClickActionImpl(T template) : base(template) {}

		public bool IsClickAction(MenuClickAction clickAction)
		{
			// Plain equality, so only the one configured action counts.
			return template.MenuClickAction == clickAction;
		}

		public float DelayNextState
		{
			get { return template.DelayNextState; }
		}
	}

	[Serializable]
	public class MainMenuClickActionTemplate : ActionTemplate
	{
		public MenuClickAction MenuClickAction;
	}
}
