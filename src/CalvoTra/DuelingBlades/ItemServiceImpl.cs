/*
 * Applies the server's item data to the active player's inventory. A full list replaces every
 * item, then recalculates stats and refreshes the rendered model, while single additions and
 * flagged updates change the inventory in place. Items are built by the injected ItemFactory and
 * stored by unique id. Visual changes go to the character generator as coroutines run by the
 * GlobalTimer. HandleItemUpdate applies the update's delete, create, count and equip steps in that
 * fixed order.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.DuelingBlades.Items.PacketData;
using System;
using System.Collections.Generic;

namespace CalvoTra.DuelingBlades
{
	using Item = CalvoTra.DuelingBlades.Items.Item;
	public class ItemServiceImpl : ItemService
	{
		/// <summary>
		/// Supplies the active player whose inventory each method here reads or changes.
		/// </summary>
		public CharactersDataContainer charactersDataContainer;
		public ItemFactory itemFactory;
		public GlobalTimer globalTimer;
		
		#region ItemService implementation

		/// <summary>
		/// Every item is built before SetItems is called, so the inventory is replaced in one call;
		/// stats are recalculated before the model is refreshed, matching the new item set.
		/// </summary>
		public void SetInventoryItems (IEnumerable<ItemInfo> itemInfos)
		{
			var items = new List <Item> ();
			var gamePlayer = charactersDataContainer.ActivePlayer;
			foreach (ItemInfo info in itemInfos) {
				items.Add (itemFactory.CreateItem (info));
			}
			gamePlayer.PlayerInventory.SetItems (items);
			gamePlayer.PlayerCommonData.PlayerStats.RecalculateStats ();
			UpdateActiveRenderedModel (gamePlayer);
		}
		
		/// <summary>
		/// Does nothing when the player has no CharacterGenerator; otherwise each equipped item of
		/// the equipped class whose slot is not already showing the same appearance gets a
		/// SetAppearance coroutine, so unchanged slots are not regenerated.
		/// </summary>
		private void UpdateActiveRenderedModel (GamePlayer player) {
			if (player.CharacterGenerator != null) {
				foreach (RenderItem item in player.PlayerInventory.GetEquippedItems (player.GetEquippedClass ()).Values) {
					if (!IsGeneratedOnModel (player, item)) {
						globalTimer.StartCoroutine (player.CharacterGenerator.SetAppearance (item));
					}
				}
			}
		}
		
		/// <summary>
		/// Returns true only when the slot is generated with the same appearance id; an empty
		/// slot returns false and is rendered.
		/// </summary>
		private bool IsGeneratedOnModel (GamePlayer player, RenderItem item) {
			var isGenerated = player.CharacterGenerator.EquippedTemplates.ContainsKey (item.EquipSlot);
			if (isGenerated) {
				isGenerated = player.CharacterGenerator.EquippedTemplates [item.EquipSlot].Appearance.Id == item.Appearance.Id;
			}
			return isGenerated;
		}
		
		/// <summary>
		/// Adds a single item without recalculating stats or refreshing the model, unlike
		/// SetInventoryItems.
		/// </summary>
		public void AddItem (ItemInfo itemInfo)
		{
			var gamePlayer = charactersDataContainer.ActivePlayer;
			var item = itemFactory.CreateItem (itemInfo);
			gamePlayer.PlayerInventory.Items [item.UniqueId] = item;
		}
	
		public void HandleItemUpdate (CalvoTra.Duelingblades.Items.PacketData.ItemUpdate itemUpdate)
		{
			var gamePlayer = charactersDataContainer.ActivePlayer;
			UnityEngine.Debug.Log ("Handling Item Update: " + itemUpdate + 
				" hasEquipUpdate: " + itemUpdate.HasEquipUpdate () + " newItemUpdate " + itemUpdate.HasNewUpdate ());
			// Delete runs before create, so an update carrying both flags removes the old entry
			// and then stores a newly built item.
			if (itemUpdate.DeleteUpdate) {
				gamePlayer.PlayerInventory.RemoveItem (itemUpdate.ItemOid);
			}
			if (itemUpdate.HasNewUpdate ()) {
				createItem (itemUpdate);
			}
			if (itemUpdate.HasCountUpdate ()) {
				// Indexes by ItemOid, so the item must already be in the inventory, either from
				// before or from the create step just above.
				gamePlayer.PlayerInventory.Items [itemUpdate.ItemOid].Count = itemUpdate.Count;
			}
			if (itemUpdate.HasEquipUpdate ()) {
				gamePlayer.PlayerInventory.EquipItem (itemUpdate.ItemOid, itemUpdate.NewSlot, itemUpdate.EquippedClass);
			}
		}
		
		/// <summary>
		/// A positive AppearanceId selects an equippable item; AppearanceId stays 0 when the update
		/// lacked the appearance flag, so such items take the regular path. When the equip flag is
		/// also set, the new item is equipped for its template's class and OnSuccessEquip is called
		/// here, before HandleItemUpdate runs its own equip step.
		/// </summary>
		private void createItem (CalvoTra.Duelingblades.Items.PacketData.ItemUpdate itemUpdate)
		{
			if (itemUpdate.AppearanceId > 0) {
				var equippableItem = itemFactory.CreateEquippableItem (itemUpdate.ItemOid, itemUpdate.ItemId, itemUpdate.Count, itemUpdate.AppearanceId);
				var gamePlayer = charactersDataContainer.ActivePlayer;
				gamePlayer.PlayerInventory.Items [equippableItem.UniqueId] = equippableItem;
				if (itemUpdate.HasEquipUpdate ()) {
					gamePlayer.PlayerInventory.EquipItem ((RenderItem)equippableItem, equippableItem.ItemTemplate.PlayerClass);
					gamePlayer.PlayerInventory.OnSuccessEquip (equippableItem);
				}
			} else {
				var item = itemFactory.CreateRegularItem (itemUpdate.ItemOid, itemUpdate.ItemId, itemUpdate.Count);
				charactersDataContainer.ActivePlayer.PlayerInventory.Items [item.UniqueId] = item;
			}
		}
		
		#endregion
	}
}
