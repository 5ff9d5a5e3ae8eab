/*
 * Settings for ClickActionGuiEntity: the completing action id, action groups to disable, and extra
 * skill ids to disable.
 */
using System;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Tutorial.Click
{
	[Serializable]
	public class ClickActionGuiTemplate: ActionTemplate
	{
		/// <summary>
		/// The acceptable action identifier.
		/// </summary>
		public int actionId;
		public bool DisableMove;
		public bool DisableAttack;
		public bool DisableSkill;
		public bool DisableCharge;
		public bool DisableReset;
		public bool DisableConfirm;
		public int[] DisabledSkillIds;
	}
}
