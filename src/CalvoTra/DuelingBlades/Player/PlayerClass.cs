/*
 * Sixteen classes: NOVICE first, then three groups of five listed after it.
 */
using System;

namespace CalvoTra.DuelingBlades.Player
{
	[Serializable]
	public enum PlayerClass
	{
		NOVICE, WARRIOR, KNIGHT, HOLY_KNIGHT, SAMURAI, KENGO,
		THIEF, ROGUE, ASSASSIN, NINJA, SHADOW,
		ARCHER, HUNTER, BEAST_MASTER, MUSKETEER, SHARP_SHOOTER
	}
}
