/*
 * Builds fan-shaped game objects for a creature's normal attack or for a given physical skill.
 */
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.Skills;
using UnityEngine;

namespace CalvoTra.DuelingBlades.BattleRoom.AttackFan
{
	public interface IAttackFanFactory
	{
		GameObject GenerateAttackFan( GameCreature gameCreature );

		GameObject GenerateSkillFan( PhysicalSkill skill, GameCreature gameCreature );
	}
}
