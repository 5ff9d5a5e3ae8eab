/*
 * Four combat action kinds: move, defense, skill and attack.
 */
using System;

namespace CalvoTra.DuelingBlades.Player.Action
{
	public enum ActionType { MOVE, DEFENSE, SKILL, ATTACK }
}
