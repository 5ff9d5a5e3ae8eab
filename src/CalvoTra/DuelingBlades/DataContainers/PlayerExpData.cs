/*
 * Converts between player level, a byte, and experience, an int, in both directions.
 */
using CalvoTra.UnityCommons.XML;

namespace CalvoTra.DuelingBlades.DataContainers
{
	public interface PlayerExpData
	{
		int GetExpForLevel(byte level);
		byte GetLevelByExp(int exp);     
	}
}
