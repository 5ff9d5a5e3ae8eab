/*
 * Flags choosing time units. SECONDS is 0, so when values are combined it counts as no flag set.
 */
using System;
namespace CalvoTra.UnityCommons.Util
{
	[System.Flags]
	public enum TimeFormat
	{
		SECONDS = 0,
		MINUTES = 1,
		HOURS = 2
	}
}
