/*
 * Keeps the inventory items: sets them from a list, adds a single item, and applies item updates.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Items.PacketData;
using CalvoTra.Duelingblades.Items.PacketData;

namespace CalvoTra.DuelingBlades {
	public interface ItemService {

		void SetInventoryItems( IEnumerable<ItemInfo> itemInfos );

		void AddItem( ItemInfo itemInfo );

		void HandleItemUpdate( ItemUpdate itemUpdate );

	}
}
