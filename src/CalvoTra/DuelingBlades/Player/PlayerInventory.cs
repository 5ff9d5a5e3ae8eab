/*
 * Keeps a player's owned items by unique id, and tracks what is equipped. Face and hair sit in two
 * fields shared by every class; every other slot lives in a per-class map passed in by the caller.
 * EquipItem routes by slot: whenever an equippable item is displaced, that class is dropped from
 * the item's EquippedInfos, and the new item gains an entry for the class. Face and hair are
 * always recorded under NOVICE. Equipping raises no event by itself, so callers invoke
 * OnSuccessEquip afterwards, and subscribers such as stat recalculation then read the new state.
 */
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Items.PacketData;
using CalvoTra.DuelingBlades.Player.Items;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Player
{
    using Item = CalvoTra.DuelingBlades.Items.Item;
    public class PlayerInventory
    {
        /// <summary>
        /// Keyed by Item.UniqueId; SetItems and removeEquippedItem overwrite any entry with the
        /// same id.
        /// </summary>
        public Dictionary<long, Item> Items = new Dictionary<long, Item>();
        /// <summary>
        /// Stores the caller's dictionary itself, so slots equipped here also appear in the
        /// caller's map.
        /// </summary>
        private readonly Dictionary<PlayerClass, Dictionary<EquipSlot, RenderItem>> EquippedItems;

        private RenderItem equippedHair;
        private RenderItem equippedFace;

        public PlayerInventory(Dictionary<PlayerClass, Dictionary<EquipSlot, RenderItem>> equippedItems)
        {
            EquippedItems = equippedItems;
        }

        public event OnEquippedItem OnEquippedItem;

        public Dictionary<EquipSlot, RenderItem> GetEquippedItems(PlayerClass equippedClass)
        {
            // Copies the class's slot map, so editing the result leaves the inventory unchanged.
            // Throws KeyNotFoundException when the class has no map yet. FACE and HAIR are always
            // present in the result, possibly with null values.
            var result = new Dictionary<EquipSlot, RenderItem>(EquippedItems[equippedClass]);
            result[EquipSlot.FACE] = equippedFace;
            result[EquipSlot.HAIR] = equippedHair;
            return result;
        }

        public bool HasEquippedItemInSlot(PlayerClass playerClass, EquipSlot equipSlot)
        {
            bool result;
            switch (equipSlot)
            {
                case EquipSlot.FACE:
                    result = equippedFace != null;
                    break;
                case EquipSlot.HAIR:
                    result = equippedHair != null;
                    break;
                default:
                    // Checks both keys, so a class that was never equipped yields false instead of
                    // throwing as GetEquippedItem does.
                    result = EquippedItems.ContainsKey(playerClass) && EquippedItems[playerClass].ContainsKey(equipSlot);
                    break;
            }

            return result;
        }

        public bool HasItem(int itemId)
        {
            var hasItem = false;
            // Linear scan that stops at the first template match; an empty inventory gives false.
            foreach (var item in Items.Values)
            {
                if (item.Template.ItemId != itemId) continue;
                hasItem = true;
                break;
            }

            return hasItem;
        }

        public bool HasEquippableItem(int itemId, int appearanceId)
        {
            var hasItem = false;
            foreach (var item in Items.Values.OfType<EquippableItem>())
            {
                // Both the template id and the appearance id must match; OfType skips
                // non-equippable items.
                if (item.Template.ItemId != itemId || item.Appearance.Id != appearanceId) continue;

                hasItem = true;
                break;
            }

            return hasItem;
        }

        public RenderItem GetEquippedItem(PlayerClass equippedClass, EquipSlot equipSlot)
        {
            RenderItem result;
            if (equipSlot == EquipSlot.FACE)
            {
                result = equippedFace;
            }
            else if (equipSlot == EquipSlot.HAIR)
            {
                result = equippedHair;
            }
            else
            {
                // Throws KeyNotFoundException when the class or the slot is absent;
                // HasEquippedItemInSlot checks both first.
                result = EquippedItems[equippedClass][equipSlot];
            }

            return result;
        }

        public void SetItems(List<Item> items)
        {
            foreach (var item in items)
            {
                var equippableItem = item as EquippableItem;
                if (equippableItem != null && equippableItem.IsEquipped)
                {
                    // The values are copied first because EquipItem can add a NOVICE entry to this
                    // same dictionary or remove one from it, which would break a loop run over it
                    // directly.
                    var equippedInfos = new List<EquippedInfo>(equippableItem.EquippedInfos.Values);
                    for (var i = 0; i < equippedInfos.Count; i++)
                    {
                        var info = equippedInfos[i];
                        Debug.Log("Equip info: " + info.EquippedSlot + " | " + info.EquippedClass + " equippableItem. Name: " + equippableItem.ItemTemplate.Name);

                        EquipItem(equippableItem, info.EquippedSlot, info.EquippedClass);
                    }
                }


                // Merges into Items without clearing it; every item is stored, equipped or not.
                Items[item.UniqueId] = item;
            }
        }

        public void EquipItem(RenderItem renderItem, PlayerClass playerClass)
        {
            EquipItem(renderItem, renderItem.EquipSlot, playerClass);
        }

        public void EquipItem(long itemOid, EquipSlot equipSlot, PlayerClass equippedClass)
        {
            // Throws KeyNotFoundException for an unknown id and InvalidCastException when the item
            // is not equippable.
            EquipItem((EquippableItem)Items[itemOid], equipSlot, equippedClass);
        }


        public void EquipItem(RenderItem renderItem, EquipSlot equipSlot, PlayerClass equippedClass)
        {
            switch (equipSlot)
            {
                case EquipSlot.FACE:
                    // Face and hair are shared across classes, so the class is replaced by NOVICE
                    // before the old item's entry is removed and the new one is recorded.
                    equippedClass = PlayerClass.NOVICE;
                    if (equippedFace is EquippableItem)
                    {
                        removeEquippedItem((EquippableItem)equippedFace, equippedClass);
                    }

                    equippedFace = renderItem;
                    break;
                case EquipSlot.HAIR:
                    equippedClass = PlayerClass.NOVICE;
                    if (equippedHair is EquippableItem)
                    {
                        removeEquippedItem((EquippableItem)equippedHair, equippedClass);
                    }

                    equippedHair = renderItem;
                    break;
                default:
                    equipItemToSlot(renderItem, equipSlot, equippedClass);
                    break;
            }
            var eItem = renderItem as EquippableItem;
            // An existing entry for the class is kept, so the first slot recorded wins.
            // Re-equipping the same item in its own slot still works: the displacement step first
            // removes its entry, then this adds it back.
            if (eItem != null && !eItem.EquippedInfos.ContainsKey(equippedClass))
            {
                eItem.EquippedInfos[equippedClass] = new EquippedInfo(equipSlot, equippedClass);
            }
        }

        void equipItemToSlot(RenderItem equippableItem, EquipSlot equipSlot, PlayerClass equippedClass)
        {

            // The per-class map is created on first use, so any class can be equipped into.
            if (!EquippedItems.ContainsKey(equippedClass))
            {
                EquippedItems[equippedClass] = new Dictionary<EquipSlot, RenderItem>();
            }

            if (EquippedItems[equippedClass].ContainsKey(equipSlot))
            {
                var oldEquippedItem = EquippedItems[equippedClass][equipSlot] as EquippableItem;
                if (oldEquippedItem != null)
                {
                    removeEquippedItem(oldEquippedItem, equippedClass);
                }
            }

            EquippedItems[equippedClass][equipSlot] = equippableItem;
        }

        void removeEquippedItem(EquippableItem removedEquippableItem, PlayerClass equippedClass)
        {
            removedEquippableItem.EquippedInfos.Remove(equippedClass);
            foreach (var eClass in removedEquippableItem.EquippedInfos.Keys)
            {
                Debug.Log("Equipped classes after remove: " + eClass);
            }
            // Writes the item back under its id, adding it to Items if it was not already there.
            Items[removedEquippableItem.UniqueId] = removedEquippableItem;
        }

        public void RemoveItem(long uniqueId)
        {
            Items.Remove(uniqueId);
        }

        public void RemoveItemAmount(Item item, int amount)
        {
            // Count can go negative: 3 minus 5 leaves -2 on the object, and the entry is removed.
            // Removing an id that is not present does nothing.
            item.Count -= amount;
            if (item.Count <= 0)
            {
                Items.Remove(item.UniqueId);
            }
        }

        public void OnSuccessEquip(RenderItem renderItem)
        {
            // The event is raised only here, so calling this after EquipItem is what notifies
            // listeners.
            if (OnEquippedItem != null)
            {
                OnEquippedItem(renderItem);
            }
        }
    }
}
