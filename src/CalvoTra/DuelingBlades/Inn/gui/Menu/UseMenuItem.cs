/*
 * Context-menu entry that uses one inventory item. The caller supplies the label, so one class
 * serves any use action, and clicking passes the item to the inventory action handler's UseItem
 * with a null second argument.
 */
using db = CalvoTra.DuelingBlades;
using CalvoTra.UnityCommons.Util.ClickHandler;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Inn.gui.ActionHandler;

namespace CalvoTra.DuelingBlades.Inn.gui.Menu
{
	using Item = CalvoTra.DuelingBlades.Items.Item;
	public class UseMenuItem : MenuItem
	{
		private readonly string useActionName;

		private readonly InventoryActionHandler inventoryActionHandler;

		private readonly Item item;

		public UseMenuItem( string useActionName , Item item , InventoryActionHandler inventoryActionHandler )
		{
			this.useActionName = useActionName;
			this.item = item;
			this.inventoryActionHandler = inventoryActionHandler;
		}

		public override void OnClicked()
		{
			inventoryActionHandler.UseItem( item , null );
		}

		public override string Name
		{
			get
			{
				return useActionName;
			}
		}
	}
}
