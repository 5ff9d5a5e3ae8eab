/*
 * Callback that takes a player class and an upgrade level.
 */
using CalvoTra.DuelingBlades.Player;

namespace CalvoTra.DuelingBlades.ClassTree {
	public delegate void OnAddClassAttribute( PlayerClass playerClass, int upgradeLevel );
}
