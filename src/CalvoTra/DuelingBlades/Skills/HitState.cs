/*
 * Classifies a skill's hit outcome, including the case where it was not an attack.
 */
namespace CalvoTra.DuelingBlades.Skills
{
	public enum HitState
	{
		MISSED,
		NOT_ATTACK,
		ATTACK,
		CRITICAL,
		PARRY,
		DEFLECTED
	}
}
