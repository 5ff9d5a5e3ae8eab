/*
 * Builds the WindowItem lists for the inn sliders from a player and, where given, a
 * MenuOptionFilter; each builder takes a forceUpdateCache switch. It also creates and keeps
 * skill-slot handlers and clears them and inventory handlers.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Inn.gui;
using CalvoTra.DuelingBlades.Inn.gui.DropItemHandlers;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.UnityCommons.Util.Window;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Inn.gui.SliderItems
{
	public interface SliderItemFactory
	{
		List<WindowItem> CreateBuySkillSliderItems(GamePlayer player, bool forceUpdateCache);

		List<WindowItem> CreateItemShopItems(GamePlayer player, MenuOptionFilter filter, bool forceUpdateCache);

		List<WindowItem> CreateBlacksmithItems(GamePlayer player, MenuOptionFilter filter, bool forceUpdateCache);

		List<WindowItem> CreateInventorySliderItems(GamePlayer player, MenuOptionFilter filter, bool forceUpdateCache);

        /// <summary>
        /// Handlers are created from the positions array; GetCachedSkillSlot later fetches one by
        /// byte slot id, and ClearSkillSlotHandlers drops them.
        /// </summary>
        List<EquipSkillSlotHandlerUnity> CreateEquipSkillSlotHandlers(Vector2[] positions);

        EquipSkillSlotHandlerUnity GetCachedSkillSlot(byte slotId);

	    void ClearSkillSlotHandlers();
        void ClearInventoryHandlers();
	}
}
