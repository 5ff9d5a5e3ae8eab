/*
 * On start, optionally enables the inn's exit button, then saves the template's main-menu tutorial
 * state through MainMenuTutorial.
 */
using System;
using CalvoTra.DuelingBlades.MainMenu;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Tutorial.MainMenu.Actions
{
	public class SaveMainMenuState : MainMenuClickActionImpl<SaveMainMenuStateTemplate>
	{
		private readonly MainMenuTutorial tutorialManager;

		public SaveMainMenuState(SaveMainMenuStateTemplate template, MainMenuTutorial tutorialManager) : base(template)
		{
			this.tutorialManager = tutorialManager;
		}

		public override void Start()
		{
			base.Start();

			if (template.EnableExitInn)
			{
				// Requires an InnMenuGUI object in the scene whenever EnableExitInn is set.
				GameObject.Find("InnMenuGUI").GetComponent<InnMenuGUI>().EnableExitButton(true);
			}

			// The flag is true for every state except COMPLETED.
			tutorialManager.SaveTutorialState(template.MainMenuTutorialState,
				template.MainMenuTutorialState != MainMenuTutorialState.COMPLETED);
		}
	}

	[Serializable]
	public class SaveMainMenuStateTemplate : MainMenuClickActionTemplate
	{
		public MainMenuTutorialState MainMenuTutorialState;
		public bool EnableExitInn;
	}
}
