/*
 * Equip slots; NONE is zero, so an unset slot means no slot.
 */
namespace CalvoTra.DuelingBlades.Player.Items
{
	public enum EquipSlot
	{
		NONE, WEAPON, TOP, PANTS, HAIR, FACE
	}
}
