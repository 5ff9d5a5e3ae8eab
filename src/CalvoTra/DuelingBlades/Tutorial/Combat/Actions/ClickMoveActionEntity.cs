/*
 * A tutorial state that shows a dialog while active and accepts only move targets inside a
 * template object's collider bounds.
 */
using System;
using CalvoTra.DuelingBlades.Tutorial.Click;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Tutorial.Combat.Actions
{
	public class ClickMoveActionEntity: TutorialStateImpl<ClickMoveTemplate>
	{
		private readonly Camera nguiCamera;
		private GameObject dialogInstance;
		
		public ClickMoveActionEntity(ClickMoveTemplate template, Camera nguiCamera) : base(template) 
		{
			this.nguiCamera = nguiCamera;
		}
		
		public bool ValidMovePosition(Vector2 newPosition)  
		{
			Debug.Log("Checking valid pos: " + template.collideGameObject.name);
			// The 2D position becomes x and z on the ground with y set to 0, so the bounds must
			// include height 0.
			return template.collideGameObject.collider.bounds.Contains(new Vector3(newPosition.x, 0, newPosition.y));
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
