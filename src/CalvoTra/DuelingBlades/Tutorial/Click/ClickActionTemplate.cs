/*
 * Settings for ClickActionEntity, adding the click rectangle in GUI coordinates.
 */
using System;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Tutorial.Click
{
	[Serializable]
	public class ClickActionTemplate: ActionTemplate
	{
		
		public Rect ClickLocation;
		
	}
}
