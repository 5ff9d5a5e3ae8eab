/*
 * Skill templates keyed by int id, a per-class check taking a new level, and a listing of the
 * skills that are not defaults.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.UnityCommons.XML;

namespace CalvoTra.DuelingBlades.DataContainers
{
	public interface SkillData
	{
		Dictionary<int, Skill> SkillTemplates { get; }
		bool HasUnlockedSkill(PlayerClass playerClass, byte newLevel);
        IEnumerable<Skill> GetAllNonDefaultSkills();
	}
}
