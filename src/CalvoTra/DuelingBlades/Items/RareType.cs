/*
 * Four rarity tiers, ordered from common up to ultra rare.
 */
namespace CalvoTra.DuelingBlades.Items
{
	public enum RareType
	{
		COMMON, UNCOMMON, RARE, ULTRA_RARE
	}
}
