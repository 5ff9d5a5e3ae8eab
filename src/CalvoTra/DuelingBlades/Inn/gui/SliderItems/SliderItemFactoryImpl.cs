/*
 * Builds and caches the window items for the inn screens: the skill shop, item shop, blacksmith
 * and inventory lists, plus the drag-and-drop handlers for equipped skill slots. Each list method
 * rebuilds its cache from SliderItemFactoryLogic only when asked to, and otherwise returns what
 * the last rebuild produced. Skill slot handlers are registered with the DragManager both as drag
 * images and as drop targets, and are remembered by slot id so they can be replaced, looked up
 * with GetCachedSkillSlot, or unregistered together. The coin texture is loaded once and shared by
 * every shop card.
 */
using System.Collections.Generic;
using System.Linq;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.DuelingBlades.Inn.gui.DropItemHandlers;
using CalvoTra.DuelingBlades.Inn.gui.Menu;
using CalvoTra.DuelingBlades.Inn.SliderItems;
using CalvoTra.DuelingBlades.Player;
using UnityEngine;
using EquipSkillSlotHandlerUnity = CalvoTra.DuelingBlades.Inn.gui.DropItemHandlers.EquipSkillSlotHandlerUnity;
using CalvoTra.UnityCommons.Util.Window;

namespace CalvoTra.DuelingBlades.Inn.gui.SliderItems
{
    public class SliderItemFactoryImpl : SliderItemFactory
    {
        /// <summary>
        /// Loaded once per factory from Resources; if the asset is missing, Resources.Load returns
        /// null and the field stays null.
        /// </summary>
        private readonly Texture2D menuCoins = 
            (Texture2D)Resources.Load("Textures/DynamicMenu/" + "menu_coins", typeof(Texture2D));
        private readonly List<WindowItem> cachedBuySkillItems = new List<WindowItem>();
        private readonly List<WindowItem> cachedBlacksmithItems = new List<WindowItem>();
        private readonly List<WindowItem> cachedItemShopItems = new List<WindowItem>();
        private readonly List<InventoryWindowItem> cachedInventorySliderItems = new List<InventoryWindowItem>();
        /// <summary>
        /// Keyed by slot id, it holds at most one handler per slot, namely the one last registered
        /// with dragManager for that slot.
        /// </summary>
        private readonly Dictionary<byte, EquipSkillSlotHandlerUnity> equipSkillSlotHandlers 
            = new Dictionary<byte, EquipSkillSlotHandlerUnity>();
        private readonly SliderItemFactoryLogic sliderItemFactoryLogic;
        private readonly DragManager dragManager;

        public SliderItemFactoryImpl(SliderItemFactoryLogic sliderItemFactoryLogic, DragManager dragManager)
        {
            this.sliderItemFactoryLogic = sliderItemFactoryLogic;
            this.dragManager = dragManager;
        }

        private static readonly int SKILL_ICON_IMAGE_DIMENSION = 68;


        
        /// <summary>
        /// With forceCacheUpdate false, the last built list is returned as it is, and it is empty
        /// if no rebuild has happened yet. The list returned is the cache itself, so changes a
        /// caller makes to it persist.
        /// </summary>
        public List<WindowItem> CreateBuySkillSliderItems(GamePlayer player, bool forceCacheUpdate = true)
        {
            if (forceCacheUpdate)
            {
                cachedBuySkillItems.Clear();
                var buySkillSliderItems = sliderItemFactoryLogic.GetBuySkillSliderItems();
                foreach (BuySkillSliderItem buySkillSliderItem in buySkillSliderItems)
                {
                    cachedBuySkillItems.Add(new BuySkillWindowItem(buySkillSliderItem, menuCoins));
                }
            }
            return cachedBuySkillItems;
        }

        public List<WindowItem> CreateItemShopItems(GamePlayer player, MenuOptionFilter filter, bool forceUpdateCache)
        {
            if (forceUpdateCache)
            {
                cachedItemShopItems.Clear();
                var buyItemSlider = sliderItemFactoryLogic.GetItemShopItems(filter);
                foreach (BuyItemSliderItem buyItemSliderItem in buyItemSlider)
                {
                    cachedItemShopItems.Add(createBuyItemWindowItem(buyItemSliderItem));
                }
            }
            return cachedItemShopItems;
        }

        public List<WindowItem> CreateBlacksmithItems(GamePlayer player, MenuOptionFilter filter, bool forceUpdateCache)
        {
            if (forceUpdateCache)
            {
                cachedBlacksmithItems.Clear();
                var blackSmithItems = sliderItemFactoryLogic.GetBlacksmithItems(filter);
                foreach (BuyItemSliderItem buyItemSliderItem in blackSmithItems)
                {
                    cachedBlacksmithItems.Add(createBuyItemWindowItem(buyItemSliderItem));
                }
            }
            return cachedBlacksmithItems;
        }

        private BuyItemWindowItem createBuyItemWindowItem(BuyItemSliderItem buyItemSliderItem)
        {
            // Shop and blacksmith cards share this builder, and each gets the coin texture and the
            // platform's credits icon.
            return new BuyItemWindowItem(buyItemSliderItem, menuCoins, PlatformService.GetCreditsIcon());
        }

        public List<WindowItem> CreateInventorySliderItems(GamePlayer player, MenuOptionFilter filter, bool forceCacheUpdate = true)
        {
            if (forceCacheUpdate)
            {
                cachedInventorySliderItems.Clear();

                // The Skills filter switches to skill cards; every other filter builds regular
                // item cards from the logic layer's filtered list.
                if (filter == MenuOptionFilter.Skills)
                {
                    createSkillInventoryItems(player);
                }
                else
                {
                    createRegularItems(player, filter);
                }
            }

            // Unlike the shop methods, this returns a new list each time, so callers cannot alter
            // the cache through it.
            return cachedInventorySliderItems.Cast<WindowItem>().ToList(); 
        }

        private void createSkillInventoryItems(GamePlayer player)
        {
            var commonData = player.PlayerCommonData;
            var inventorySkillSliderItems = sliderItemFactoryLogic.GetInventorySkillItems();
            foreach (InventorySkillSliderItem inventorySkillSliderItem in inventorySkillSliderItems)
            {
                var skillItem = new InventorySkillWindowItem(inventorySkillSliderItem);

                cachedInventorySliderItems.Add(skillItem);
            }
        }

        private void createRegularItems(GamePlayer player, MenuOptionFilter filter)
        {
            var inventoryItems = sliderItemFactoryLogic.GetInventoryItems(filter);
            foreach (var inventoryItemSliderItem in inventoryItems)
            {
                var sliderItem = new InventoryRegularItem(inventoryItemSliderItem);

                if (inventoryItemSliderItem.IsEquippableItem())
                {
                }

                cachedInventorySliderItems.Add(sliderItem);
            }
        }

        

        public List<EquipSkillSlotHandlerUnity> CreateEquipSkillSlotHandlers(Vector2[] positions)
        {
            // This local list shadows the field, which is why the field is reached through this.
            var equipSkillSlotHandlers = sliderItemFactoryLogic.GetEquipSkillSlotHandlers();
            var equipSkillSlotHandlerUnities = new List<EquipSkillSlotHandlerUnity>();
            
            foreach (EquipSkillSlotHandler equipSkillSlotHandler in equipSkillSlotHandlers)
            {
                // Slot ids index straight into positions, so positions needs an entry for every
                // slot id; for example, slot 2 at (100, 40) gets a 68 by 68 rect at that point.
                Vector2 position = positions[equipSkillSlotHandler.SlotId];
                Rect skillInfo = new Rect(position.x, position.y, SKILL_ICON_IMAGE_DIMENSION, SKILL_ICON_IMAGE_DIMENSION);
                var handlerUnity = new EquipSkillSlotHandlerUnity(equipSkillSlotHandler, skillInfo);
            
                byte slotId = equipSkillSlotHandler.SlotId;
                // An older handler for the same slot is first unregistered from both drag roles,
                // so the DragManager never keeps two handlers for one slot.
                if (this.equipSkillSlotHandlers.ContainsKey(slotId))
                {
                   EquipSkillSlotHandlerUnity existingHandler = this.equipSkillSlotHandlers[slotId];
                   dragManager.UnregisterDragImageItem(existingHandler);
                   dragManager.UnregisterDropItemHandler(existingHandler);
                   this.equipSkillSlotHandlers.Remove(slotId);
                }
    
                dragManager.RegisterDragImageItem(handlerUnity);
                dragManager.RegisterDropItemHandler(handlerUnity);
                this.equipSkillSlotHandlers[slotId] = handlerUnity;
                equipSkillSlotHandlerUnities.Add(handlerUnity);
            }
            return equipSkillSlotHandlerUnities;
        }

        /// <summary>
        /// Returns the shared EMPTY_SLOT_HANDLER instead of null for an unknown slot.
        /// </summary>
        public EquipSkillSlotHandlerUnity GetCachedSkillSlot(byte slotId)
        {
            if (this.equipSkillSlotHandlers.ContainsKey(slotId))
            {
               return this.equipSkillSlotHandlers[slotId];
            }
            else
            {
                return EquipSkillSlotHandlerUnity.EMPTY_SLOT_HANDLER;
            }
        }

        /// <summary>
        /// This only unregisters the handlers from the DragManager. The entries stay in the
        /// dictionary, so GetCachedSkillSlot keeps returning them until
        /// CreateEquipSkillSlotHandlers replaces them.
        /// </summary>
        public void ClearSkillSlotHandlers()
        {
            foreach (EquipSkillSlotHandlerUnity existingHandler in this.equipSkillSlotHandlers.Values)
            {
                dragManager.UnregisterDragImageItem(existingHandler);
                dragManager.UnregisterDropItemHandler(existingHandler);
            }
        }

        public void ClearInventoryHandlers()
        {
            foreach (InventoryWindowItem windowItem in this.cachedInventorySliderItems)
            {
            }
        }
    }
}
