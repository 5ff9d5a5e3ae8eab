/*
 * Supplies the two shop stock lists: blacksmith equippable entries and item-shop entries.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Items.Buy;

namespace CalvoTra.DuelingBlades.DataContainers
{
	public interface ShopData
	{
		List<BuyEquipableItemTemplate> BlacksmithItems { get; }
	    List<BuyItemTemplate> ItemShopItems { get; }
	}
}
