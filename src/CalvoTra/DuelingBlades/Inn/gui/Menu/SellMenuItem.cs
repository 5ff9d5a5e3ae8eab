/*
 * Context-menu entry that sells one inventory item. Clicking it passes the item to the inventory
 * action handler's SellItem with a null second argument, and its label shows the template's sell
 * price.
 */
using db = CalvoTra.DuelingBlades;
using CalvoTra.UnityCommons.Util.ClickHandler;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Inn.gui.ActionHandler;

namespace CalvoTra.DuelingBlades.Inn.gui.Menu
{
	using Item = CalvoTra.DuelingBlades.Items.Item;
	public class SellMenuItem : MenuItem
	{

		private static readonly string SELL_ACTION_NAME = "Sell";

		private readonly InventoryActionHandler inventoryActionHandler;

		private readonly Item item;

		public SellMenuItem( Item item , InventoryActionHandler inventoryActionHandler ) {
			this.item = item;
			this.inventoryActionHandler = inventoryActionHandler;
		}

		public override void OnClicked() {
			inventoryActionHandler.SellItem( item , null );
		}

		public override string Name {
			get {
				// For a sell price of 25 the label reads "Sell (25)".
				return SELL_ACTION_NAME + " (" + item.Template.SellPrice + ")";
			}
		}
	}
}
