/*
 * Settings for ClickMoveActionEntity: the collider object bounding valid targets, and the dialog
 * prefab.
 */
using System;
using CalvoTra.DuelingBlades.Tutorial.Click;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Tutorial.Combat.Actions
{
	[Serializable]
	public class ClickMoveTemplate: ActionTemplate
	{
		public GameObject collideGameObject;
   		public GameObject DialogPrefab;
	}
}
