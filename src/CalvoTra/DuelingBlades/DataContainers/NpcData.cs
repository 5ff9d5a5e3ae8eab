/*
 * Looks up NPC templates by int id and reports a count.
 */
using CalvoTra.UnityCommons.XML;

namespace CalvoTra.DuelingBlades.DataContainers
{
	public interface NpcData
	{
		NpcTemplate GetNpcTemplate(int npcId);
		int Count();    
	}
}
