/*
 * Holds Inspector-configured dialog groups and creates one DialogEntity per group, in array order.
 * Each entity is bound to the given tutorial manager and the injected popup service; no groups
 * yields an empty list.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Tutorial.Dialog;
using UnityEngine;

public class DialogDataContainer : MonoBehaviour
{
	public DialogGroup[] DialogGroups;
	private PopupService popupService = DuelingBladesInjector.PopupService;

	public List<DialogEntity> CreateDialogEntities(TutorialManager tutorialManager) {
		List<DialogEntity> dialogEntities = new List<DialogEntity>();

		foreach (DialogGroup dialogGroup in DialogGroups) {
			dialogEntities.Add(new DialogEntity(dialogGroup, popupService, tutorialManager));
		}

		return dialogEntities;
	}

}
