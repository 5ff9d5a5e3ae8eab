/*
 * A Unity component holding click-action templates set in the scene. It builds one
 * ClickActionEntity per template, in array order, with every entity sharing the given tutorial
 * manager.
 */
using UnityEngine;
using CalvoTra.DuelingBlades.Tutorial.Click;
using System.Collections.Generic;

public class ClickActionContainer: MonoBehaviour 
{
	public ClickActionTemplate[] ClickActionTemplates;
	
	public List<ClickActionEntity<ClickActionTemplate>> CreateClickActionEntities(TutorialManager tutorialManager) {
		List<ClickActionEntity<ClickActionTemplate>> clickActionsEntities = new List<ClickActionEntity<ClickActionTemplate>>();
		
		foreach(ClickActionTemplate clickActionTemplate in ClickActionTemplates) 
		{
			clickActionsEntities.Add(new ClickActionEntity<ClickActionTemplate>(clickActionTemplate, tutorialManager));
		}
		
		return clickActionsEntities;
		
	}
    
}
