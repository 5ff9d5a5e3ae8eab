/*
 * Sends use and sell requests for inventory items and applies their results locally once the
 * server answers. itemsWaitingActionResponse holds each item with a request in flight, and such an
 * item is refused for another use or sell until its response handler removes it. Use responses are
 * handled by UseItemHandlerImpl, or by EquipItemHandler for equippable items, and sell responses
 * by SellItemHandler, which updates the inventory and gold on success.
 */
using System.Collections.Generic;
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Network.ResponseService;
using CalvoTra.DuelingBlades.Player;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Inn.gui.ActionHandler
{
	using Item = CalvoTra.DuelingBlades.Items.Item;
	public class InventoryActionHandler
	{
		private readonly GamePlayer gamePlayer;
		private readonly IServerConnectionService serverConnectionService;
		/// <summary>
		/// An item is added when its request is sent and removed by its response handler, whatever
		/// the result.
		/// </summary>
		private readonly List<Item> itemsWaitingActionResponse = new List<Item>();
	
		public InventoryActionHandler (IServerConnectionService serverConnectionService, GamePlayer gamePlayer)
		{
			this.serverConnectionService = serverConnectionService;
			this.gamePlayer = gamePlayer;
		}
	
		/// <summary>
		/// The optional onUseItemResponse is invoked for every result, not only on success.
		/// </summary>
		public void UseItem (Item item, ReceivedResponse onUseItemResponse = null)
		{
			if (!itemsWaitingActionResponse.Contains (item)) {
				UseItemHandler useItemHandler;
				// Equippable items get EquipItemHandler, which additionally calls OnSuccessEquip
				// after a successful use.
				if (item is EquippableItem) {
					useItemHandler = new EquipItemHandler (onUseItemResponse, gamePlayer, (EquippableItem)item, this);
				} else {
					useItemHandler = new UseItemHandlerImpl<Item> (onUseItemResponse, gamePlayer, item, this);
				}
				serverConnectionService.UseItem (item.UniqueId, new ReceivedResponse (useItemHandler.OnUseResponse));
				itemsWaitingActionResponse.Add (item);

            } else {
				Debug.Log ("Already in progress of using item: " + item.Template.Name);
			}
		}
	
		/// <summary>
		/// Returns true only when a sell request was sent. That needs an EquippableItem that is not
		/// currently equipped, so any other item returns false without a request.
		/// </summary>
		public bool SellItem (Item item, ReceivedResponse onSellItemResponse = null)
		{
			bool success = false;
			if (!itemsWaitingActionResponse.Contains (item)) {
                EquippableItem equippableItem = item as EquippableItem;
				if (null != equippableItem && !equippableItem.IsEquipped) {
					// Marked pending before the request is sent, so a response that arrives during
					// the call still finds the item in the list to remove.
					itemsWaitingActionResponse.Add (item);
					serverConnectionService.SellItem (item.UniqueId, item.Count, new ReceivedResponse (new SellItemHandler (gamePlayer, item, this, onSellItemResponse).OnSellResponse));
					success = true;
				}

			} else {
				Debug.Log ("Already in progress of using item: " + item.Template.Name);
			}
			return success;
		}
	
		private class SellItemHandler
		{
			private readonly GamePlayer gamePlayer;
			private readonly Item item;
			private readonly InventoryActionHandler inventoryActionHandler;
			private readonly ReceivedResponse onSellItemResponse;
	
			public SellItemHandler (GamePlayer gamePlayer, Item item, InventoryActionHandler inventoryActionHandler, ReceivedResponse onSellItemResponse)
			{
				this.item = item;
				this.gamePlayer = gamePlayer;
				this.inventoryActionHandler = inventoryActionHandler;
				this.onSellItemResponse = onSellItemResponse;
			}
	
			/// <summary>
			/// Clears the pending mark for every result. On success it removes the item from the
			/// inventory and adds the template's SellPrice to the player's gold. Unlike the use
			/// handlers, it calls the caller's callback only on success.
			/// </summary>
			public void OnSellResponse (ResponseResult responseType)
			{
				inventoryActionHandler.itemsWaitingActionResponse.Remove (item);
				if (responseType == ResponseResult.SUCCESS) {
					Debug.Log ("Success sell !");
					gamePlayer.PlayerInventory.RemoveItem (item.UniqueId);
					gamePlayer.PlayerCommonData.Gold += item.Template.SellPrice;
					if (onSellItemResponse != null) {
						onSellItemResponse (responseType);
					}
				}
			}
		}
	
		/// <summary>
		/// Base use-response handler, which forwards the result to the caller's optional callback.
		/// </summary>
		private abstract class UseItemHandler
		{
			private readonly ReceivedResponse onUseItemResponse;
	
			protected UseItemHandler (ReceivedResponse onUseItemResponse)
			{
				this.onUseItemResponse = onUseItemResponse;
			}
	
			public virtual void OnUseResponse (ResponseResult responseType)
			{
				if (onUseItemResponse != null) {
					onUseItemResponse (responseType);
				}
			}
		}
		
		private class UseItemHandlerImpl<T> : UseItemHandler where T: Item
		{
			protected readonly GamePlayer gamePlayer;
			protected readonly T item;
			private readonly InventoryActionHandler inventoryActionHandler;
	
			public UseItemHandlerImpl (ReceivedResponse onUseItemResponse, GamePlayer gamePlayer, T item, InventoryActionHandler inventoryActionHandler) : base(onUseItemResponse)
			{
				this.item = item;
				this.gamePlayer = gamePlayer;
				this.inventoryActionHandler = inventoryActionHandler;
			}
	
			public override void OnUseResponse (ResponseResult responseType)
			{
				// The caller's callback runs first, while the item is still marked pending and
				// before item.UseItem changes local state.
				base.OnUseResponse (responseType);
				inventoryActionHandler.itemsWaitingActionResponse.Remove (item);
				if (responseType == ResponseResult.SUCCESS) {
					this.item.UseItem (gamePlayer);
				}
			}
		}
		
		private class EquipItemHandler : UseItemHandlerImpl<EquippableItem>
		{
			public EquipItemHandler (ReceivedResponse onUseItemResponse, GamePlayer gamePlayer, EquippableItem equippableItem, InventoryActionHandler inventoryActionHandler) : base(onUseItemResponse, gamePlayer, equippableItem, inventoryActionHandler)
			{
			}
	
			/// <summary>
			/// Runs the generic handling (callback, pending removal, item.UseItem) and then tells
			/// the inventory about the successful equip.
			/// </summary>
			public override void OnUseResponse (ResponseResult responseType)
			{
				base.OnUseResponse (responseType);
				if (responseType == ResponseResult.SUCCESS) {
					gamePlayer.PlayerInventory.OnSuccessEquip (item);
				}
			}
		}
	}
}
