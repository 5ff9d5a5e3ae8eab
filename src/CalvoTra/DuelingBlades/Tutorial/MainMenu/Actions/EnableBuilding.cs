/*
 * On cleanup, after the base click cleanup, broadcasts the template's function name to the
 * MainMenuCamera object and its children. Unless EnabledButtonId is -1, it also broadcasts
 * SetTutorialButtonId with that id.
 */
using CalvoTra.DuelingBlades.Tutorial.Click;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Tutorial.MainMenu.Actions
{
	public class EnableBuilding : ClickActionEntity<EnableBuildingTemplate>
	{
		public EnableBuilding(EnableBuildingTemplate template, TutorialManager tutorialManager) : base(template, tutorialManager)
		{
		}

		private static readonly string MAIN_MENU_CAMERA_OBJECT_NAME = "MainMenuCamera";

		public override void Cleanup()
		{
			base.Cleanup();
			GameObject mainMenuCamera = GameObject.Find(MAIN_MENU_CAMERA_OBJECT_NAME);
			mainMenuCamera.BroadcastMessage(template.EnableBuildingFunctionName);
			if (template.EnabledButtonId != -1)
			{
				mainMenuCamera.BroadcastMessage("SetTutorialButtonId", template.EnabledButtonId);
			}
		}
	}
}
