/*
 * What rendering needs from an item: its equip slot and appearance template.
 */
using CalvoTra.DuelingBlades.Player.Appearance;
using CalvoTra.DuelingBlades.Player.Items;

namespace CalvoTra.DuelingBlades.Items
{
	public interface RenderItem
	{
		EquipSlot EquipSlot { get; }
		AppearanceTemplate Appearance { get; }
	}
}
