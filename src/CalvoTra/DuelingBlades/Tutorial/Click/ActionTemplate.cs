/*
 * Base serialized settings shared by tutorial action templates: state name, delay before the next
 * state, and a logging flag.
 */
using System;

namespace CalvoTra.DuelingBlades.Tutorial.Click
{
	[Serializable]
	public class ActionTemplate
	{
		public string TutorialStateName;
		public float DelayNextState;
		public bool LogTutorialState;
	}
}
