/*
 * Decides, for a given player, whether this condition lets a skill be used.
 */
using UnityEngine;
using CalvoTra.DuelingBlades.Player;

namespace CalvoTra.DuelingBlades.Skills.UseConditions
{
	public interface SkillUseCondition
	{
		bool CanBeUsedBy (GamePlayer player);
	}
}
