/*
 * Item categories: regular, equipable, and the AP and XP bonus kinds.
 */
namespace CalvoTra.DuelingBlades.Items
{
	public enum ItemType
	{
		REGULAR, EQUIPABLE, ADD_AP, XP_BONUS
	}
}
