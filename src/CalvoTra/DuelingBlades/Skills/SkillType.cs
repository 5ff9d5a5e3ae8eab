/*
 * Splits skills into physical skills and grab skills.
 */
namespace CalvoTra.DuelingBlades.Skills 
{
	public enum SkillType 
	{
		PHYSICAL_SKILL,
		GRAB_SKILL,
	}
}
