/*
 * Steps through a DialogGroup's dialogs one popup at a time. Each dialog shows its arrows and text
 * with one shared next option, and OnFinishedDialog advances to the following dialog. After the
 * last one, it clears the arrows, resets the index and tells the tutorial manager the state is
 * finished after the group's delay.
 */
using System;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Popup_Window.Options;
using CalvoTra.DuelingBlades.Tutorial.Click;
using UnityEngine;
using CalvoTra.DuelingBlades.Popup_Window.Options.Buttons;

namespace CalvoTra.DuelingBlades.Tutorial.Dialog
{
	public class DialogEntity : TutorialStateImpl<DialogGroup>
	{
		private readonly PopupService popupService;
		private readonly TutorialManager tutorialManager;

		private int currentDialogId;
		private DialogTemplate currentDialogTemplate;
		private CombatTutorialNextOption nextOption;

		public DialogEntity(DialogGroup dialogGroup, PopupService popupService, TutorialManager tutorialManager) : base(dialogGroup)
		{
			this.popupService = popupService;
			this.tutorialManager = tutorialManager;
		}

		public override void Start()
		{
			nextOption = new CombatTutorialNextOption(this);
			displayNextDialog();
		}

		private void displayNextDialog()
		{
			if (currentDialogTemplate != null)
			{
				DestroyArrows(currentDialogTemplate.ArrowEntities);
			}

			Debug.Log("Starting next dialog for dialog entity: " + template.TutorialStateName);
			// Post-increment leaves currentDialogId equal to the number of dialogs shown. Dialogs
			// needs at least one entry, because Start indexes it unconditionally.
			currentDialogTemplate = template.Dialogs[currentDialogId++];
			CreateArrows(currentDialogTemplate.ArrowEntities);
			popupService.DisplayTutorialDialog(currentDialogTemplate.Popup, currentDialogTemplate.DialogText, nextOption);
		}

		public void OnFinishedDialog()
		{
			Debug.Log("Dialog check: " + currentDialogId + " versus " + template.Dialogs.Length);
			// With three dialogs, currentDialogId is 3 after the third, so 3 < 3 fails and the
			// group ends.
			if (currentDialogId < template.Dialogs.Length)
			{
				displayNextDialog();
			}
			else
			{
				if (currentDialogTemplate != null)
				{
					DestroyArrows(currentDialogTemplate.ArrowEntities);
				}

				currentDialogId = 0; // To allow replaying of certain dialogs
				tutorialManager.OnFinishedState(template.DelayNextState);
			}
		}
	}

	[Serializable]
	public class DialogGroup : ActionTemplate
	{
		public DialogTemplate[] Dialogs;
	}

	[Serializable]
	public class DialogTemplate
	{
		public Popup Popup = Popup.TUTORIAL_SID_DIALOGBOX;
		public string DialogText;
		public ArrowEntity[] ArrowEntities;
	}
}
