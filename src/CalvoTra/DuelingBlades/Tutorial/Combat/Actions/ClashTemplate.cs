/*
 * Settings for ClashEntity: the winning score, the drop per failed try, and the clash dialog
 * prefab.
 */
using System;
using CalvoTra.DuelingBlades.Tutorial.Click;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Tutorial.Combat.Actions
{
	[Serializable]
	public class ClashTemplate: ActionTemplate
	{
		public string LooseStateName;
		public int RequiredScore;
		public int DecreaseScoreAmountPerFail;
		public GameObject DialogPrefab; //Will instantiate this object
	}
}
