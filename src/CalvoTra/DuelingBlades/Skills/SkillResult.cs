/*
 * Outcome of using a skill: no target, success or cancelled.
 */
namespace CalvoTra.DuelingBlades.Skills
{
	public enum SkillResult
	{
		NO_TARGET,
		SUCCESS,
		CANCELED
	}
}
