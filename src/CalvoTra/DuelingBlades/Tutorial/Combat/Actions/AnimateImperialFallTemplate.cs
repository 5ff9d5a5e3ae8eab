/*
 * Settings for AnimateImperialFall, adding a camera controller reference.
 */
using System;
using CalvoTra.DuelingBlades.Tutorial.Click;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Tutorial.Combat.Actions
{
	[Serializable]
	public class AnimateImperialFallTemplate: ActionTemplate
	{
		public GameObject CameraController;
	}
}
