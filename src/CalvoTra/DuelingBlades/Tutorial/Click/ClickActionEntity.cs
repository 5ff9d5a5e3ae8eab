/*
 * A tutorial state that finishes when the left button is released inside the template's click
 * rectangle, reporting its delay to the manager once. OnGUI has to be called on each GUI pass to
 * poll the input.
 */
using System;
using CalvoTra.DuelingBlades.Tutorial.Click;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Tutorial.Click
{
	public class ClickActionEntity<T>: TutorialStateImpl<T>, GuiTutorialState where T: ClickActionTemplate
	{
		private readonly TutorialManager tutorialManager;
		private bool completed = false;
		
		public ClickActionEntity(T template, TutorialManager tutorialManager) : base(template) 
		{
			this.tutorialManager = tutorialManager;
		}
		
		
		public void OnGUI () 
		{
			Rect rect = template.ClickLocation;
			
			//Checks for click location
			if (Input.GetMouseButtonUp(1))
			{
				// Right-button release logs the cursor in GUI coordinates, with y flipped as in
				// mouseInClickPosition.
				Debug.Log ("Finding Location : " + new Vector2 (Input.mousePosition.x, Screen.height - Input.mousePosition.y));
			}
			
			
			if (Application.platform == RuntimePlatform.WindowsEditor) {
				GUI.Box(rect, string.Empty);	
			}

			
			if (Input.GetMouseButtonUp(0) && mouseInClickPosition() && !completed)
			{
				// Set before notifying, so later GUI passes cannot report completion twice.
				completed = true;
				tutorialManager.OnFinishedState(template.DelayNextState);
			}
		}
		
		private bool mouseInClickPosition() {
			// Mouse y counts from the bottom but GUI rects count from the top, so y is flipped.
			// For example, on a 600-pixel-high screen, mouse y 100 becomes 500.
			return template.ClickLocation.Contains(new Vector2 (Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		}
	}
}
