/*
 * A tutorial state that shows a dialog while active and accepts attack directions only within the
 * template's inclusive angle range.
 */
using System;
using CalvoTra.DuelingBlades.Tutorial.Click;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Tutorial.Combat.Actions
{
	public class ClickAttackActionEntity: TutorialStateImpl<ClickAttackTemplate> 
	{
		private readonly Camera nguiCamera;
		private GameObject dialogInstance;
		
		public ClickAttackActionEntity(ClickAttackTemplate template, Camera camera) : base(template) 
		{
			nguiCamera = camera;
		}
		
		public bool ValidDirection(short direction) 
		{
			// Both bounds are inclusive: with 30 and 90, a direction of 90 is valid and 91 is not.
			return direction >= template.MinAngle && direction <= template.MaxAngle;
		}
		
		 public override void Start () 
		{
			dialogInstance = (GameObject) UnityEngine.Object.Instantiate(template.DialogPrefab);
		}
		
		public override void Cleanup()
		{
			UnityEngine.Object.Destroy(dialogInstance);
		}
		
		
	}
	
}
