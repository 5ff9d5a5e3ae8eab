/*
 * Builds the typed lists behind the inn sliders: shop, blacksmith, inventory and skill entries,
 * plus equip-skill slot handlers.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Inn.gui;

namespace CalvoTra.DuelingBlades.Inn.SliderItems
{
	public interface SliderItemFactoryLogic
	{
		List<BuySkillSliderItem> GetBuySkillSliderItems();

		/// <summary>
		/// Filters are params, so callers may pass none, one or several; the [Flags] enum also lets
		/// one value combine bits.
		/// </summary>
		List<BuyItemSliderItem> GetItemShopItems(params MenuOptionFilter[] filters);

		List<BuyItemSliderItem> GetBlacksmithItems(params MenuOptionFilter[] filters);

		List<InventorySkillSliderItem> GetInventorySkillItems();

        List<InventoryItemSliderItem> GetInventoryItems(params MenuOptionFilter[] filters);

		List<EquipSkillSlotHandler> GetEquipSkillSlotHandlers();
	}
}
