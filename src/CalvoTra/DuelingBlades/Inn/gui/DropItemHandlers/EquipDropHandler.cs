/*
 * Drop target for the equip area. It forwards inventory items dropped inside its rectangle to
 * InventoryActionHandler.UseItem.
 */
using CalvoTra.DuelingBlades.GUIUtility.Drag;
using CalvoTra.DuelingBlades.Inn.gui.ActionHandler;
using CalvoTra.DuelingBlades.Inn.gui.SliderItems;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Inn.gui.DropItemHandlers
{
	public class EquipDropHandler : DragItemInfo, DropItemHandler
	{
		private readonly InventoryActionHandler inventoryActionHandler;
		private readonly Rect dropRectInfo;
	
		public EquipDropHandler (InventoryActionHandler inventoryActionHandler, Rect dropRectInfo)
		{
			this.inventoryActionHandler = inventoryActionHandler;
			this.dropRectInfo = dropRectInfo;
		}
	
		public bool HandleDroppedItem (DragItemInfo itemInfo)
		{
			// Only InventoryRegularItem drops are accepted. Returning false leaves any other
			// dragged item unhandled.
			if (itemInfo is InventoryRegularItem) {
				inventoryActionHandler.UseItem (((InventoryRegularItem)itemInfo).Item, null);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Screen rectangle of the drop area, as given to the constructor.
		/// </summary>
		public Rect ItemInfo {
			get {
				return dropRectInfo;
			}
		}
	}
}
