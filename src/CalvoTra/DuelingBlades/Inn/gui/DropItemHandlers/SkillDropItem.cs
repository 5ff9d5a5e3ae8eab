/*
 * Exposes the Skill carried by a dropped item.
 */
using CalvoTra.DuelingBlades.Skills;

namespace CalvoTra.DuelingBlades.Inn.gui.DropItemHandlers
{
	public interface SkillDropItem
	{
		Skill Skill { get; }
	}
}
