/*
 * Turns item data from the server into concrete item objects by looking up item and appearance
 * templates by id. CreateItem chooses by the record's runtime type. An EquippedItemInfo becomes an
 * EquippableItem with its per-class equip records. Any other record is built by template type, as
 * an ApItem or an XpBonusItem. CreateEquippableItem serves single updates, and
 * CreateEmulatedEquippableItem builds an item from template and appearance ids alone.
 */
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.DuelingBlades.Items.PacketData;

namespace CalvoTra.DuelingBlades.Player.Items
{
	using Item = CalvoTra.DuelingBlades.Items.Item;
	public class ItemFactoryImpl : ItemFactory
	{
		public IAppearanceTemplateData appearanceTemplateData;
		public ItemTemplateData itemTemplateData;
		/// <summary>
		/// Passed to each XpBonusItem this factory builds.
		/// </summary>
		public ItemEffectsService itemEffectsService;
		
		#region ItemFactory implementation
		
		public EquippableItem CreateEquippableItem (long itemUid, int itemId, int count, int appearanceId)
		{
			// Because of the as cast, a template of another type yields null rather than an
			// exception.
			EquipableItemTemplate itemTemplate = itemTemplateData.ItemTemplates[itemId] as EquipableItemTemplate;
			var appearanceTemplate = appearanceTemplateData.AppearanceTemplateMap [appearanceId];
			// The equip map starts empty, so the new item starts out not equipped for any class.
			return new EquippableItem (itemUid, count, itemTemplate, appearanceTemplate, new System.Collections.Generic.Dictionary <PlayerClass, EquippedInfo> ());
		}
		
		public Item CreateRegularItem (long itemUid, int itemId, int count)
		{
			var itemTemplate = itemTemplateData.ItemTemplates[itemId];
			return createItem (itemTemplate, itemUid, itemId, count);
		}
		
		/// <summary>
		/// Only ApItemTemplate and XpBonusItemTemplate are handled; any other template type is
		/// logged as an error and null is returned to the caller.
		/// </summary>
		private Item createItem (ItemTemplate itemTemplate, long itemUid, int itemId, int count) {
			Item item = null;
			if (itemTemplate is ApItemTemplate) {
				item = createApItem (itemUid, count, (ApItemTemplate) itemTemplate);
			}
			else if (itemTemplate is XpBonusItemTemplate) {
				item = createXpBonusItem (itemUid, count, (XpBonusItemTemplate) itemTemplate);
			} else {
				UnityEngine.Debug.LogError ("Unhandled Item Id: " + itemId + " sent from server to be created!");
			}
			return item;
		}
		
		public Item CreateItem (ItemInfo itemInfo)
		{
			Item item;
			if (itemInfo is EquippedItemInfo) {
				item = createEquippableItem ((EquippedItemInfo)itemInfo);
			} else {
				var itemTemplate = itemTemplateData.ItemTemplates[itemInfo.ItemId];
				item = createItem (itemTemplate, itemInfo.ItemOid, itemInfo.ItemId, itemInfo.Count);
			}
			return item;
		}
		
		private ApItem createApItem (long itemOid, int itemCount, ApItemTemplate apItemTemplate)
		{
			return new ApItem (itemOid, itemCount, apItemTemplate);
		}
		
		private XpBonusItem createXpBonusItem (long itemOid, int itemCount, XpBonusItemTemplate itemTemplate)
		{
			return new XpBonusItem (itemOid, itemCount, itemTemplate, itemEffectsService);
		}

		private EquippableItem createEquippableItem (EquippedItemInfo equippedItemInfo)
		{
			var appearance = appearanceTemplateData.AppearanceTemplateMap[equippedItemInfo.AppearanceId];
			// A direct cast: a template of another type throws InvalidCastException here.
			var equippableTemplate = (EquipableItemTemplate) itemTemplateData.ItemTemplates[equippedItemInfo.ItemId];
			var equippedInfos = new System.Collections.Generic.Dictionary <PlayerClass, EquippedInfo> ();
			// Records are keyed by class, so if two share a class the later one wins; for example,
			// records for classes A, B, A leave two entries, with the last A kept.
			foreach (var info in equippedItemInfo.EquippedInfos) {
				equippedInfos [info.EquippedClass] = info;
			}
			return new EquippableItem (equippedItemInfo.ItemOid, equippedItemInfo.Count, equippableTemplate, appearance, equippedInfos);
		}

		/// <summary>
		/// Logs a warning naming each id that is absent from its map before building the item.
		/// </summary>
		public EmulatedEquipableItem CreateEmulatedEquippableItem (int itemId, int appearanceId)
		{
			if (!itemTemplateData.ItemTemplates.ContainsKey (itemId)) {
				UnityEngine.Debug.LogWarning ("There is no ItemTemplate with itemId=" + itemId);
			}
			if (!appearanceTemplateData.AppearanceTemplateMap.ContainsKey (appearanceId)) {
				UnityEngine.Debug.LogWarning ("There is no AppearanceTemplate with appearanceId=" + appearanceId);
			}
			return new EmulatedEquipableItem ((EquipableItemTemplate)itemTemplateData.ItemTemplates[itemId], appearanceTemplateData.AppearanceTemplateMap[appearanceId]);
		}
		
		#endregion
	}
}
