/*
 * Settings for EnableBuilding; leaving EnabledButtonId at its -1 default skips the button-id
 * broadcast.
 */
using System;
using CalvoTra.DuelingBlades.Tutorial.Click;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Tutorial.MainMenu.Actions
{
	[Serializable]
	public class EnableBuildingTemplate : ClickActionTemplate
	{
		public string EnableBuildingFunctionName;
		public int EnabledButtonId = -1;
	}
}
