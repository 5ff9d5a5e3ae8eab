/*
 * A condition that a GamePlayer either meets or does not.
 */
using CalvoTra.DuelingBlades.Player;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Missions.Requirements
{
	public interface Requirement
	{
		bool MeetsRequirement(GamePlayer player);
	}
}
