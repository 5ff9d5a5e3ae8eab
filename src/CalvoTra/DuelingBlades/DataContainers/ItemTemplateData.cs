/*
 * Gives item templates as a dictionary keyed by int id, plus a query that takes an equip slot and
 * player class and yields a sequence of templates.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Items;

namespace CalvoTra.DuelingBlades.DataContainers
{
	public interface ItemTemplateData
	{
		Dictionary<int, ItemTemplate> ItemTemplates
		{
			get;
		}

		IEnumerable<ItemTemplate> GetEquippableTemplates(EquipSlot equipSlot, PlayerClass playerClass);
	}
}
