/*
 * Read access to mission templates: lookup by int id, enumeration of all of them, and a count.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Missions;
using CalvoTra.UnityCommons.XML;

namespace CalvoTra.DuelingBlades.DataContainers
{
	public interface MissionData
	{
		MissionTemplate GetMissionTemplate(int missionId);

	    IEnumerable<MissionTemplate> GetMissionTemplates();

		int Count();    
	}
}
