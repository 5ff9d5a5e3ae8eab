/*
 * Builds the lists shown in the inn sliders for the active player from charDataContainer: skills
 * to buy, item-shop and blacksmith offers, owned skills, inventory items, and one handler per
 * unlocked skill slot. The public service fields are read by these methods but set by nothing
 * here, so they must be assigned before any call. Each call creates fresh slider items and
 * handlers and returns a new list. Shop lists are sorted with their elements' default comparison,
 * while skill and inventory lists get their order from front insertion versus appending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalvoTra.DuelingBlades.Inn.gui;
using CalvoTra.DuelingBlades.Inn.gui.ActionHandler;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Items.Buy;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Appearance;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.Duelingblades.Network;
using UnityEngine;
using CalvoTra.UnityCommons.Analytics;


namespace CalvoTra.DuelingBlades.Inn.SliderItems
{
    using Item = CalvoTra.DuelingBlades.Items.Item;
    public class SliderItemFactoryLogicImpl : SliderItemFactoryLogic
    {
        public SkillData skillData;
        public ShopData shopData;
        public PopupService popupService;
        public CharactersDataContainer charDataContainer;
        public IServerConnectionService serverConnectionService;
        public PlatformService platformService;
        public AnalyticsService analyticsService;
        public ItemEffectsService itemEffectsService;
        public PlayerService playerService;
        public BuyItemActionHandler buyItemActionHandler;

        /// <summary>
        /// Whitelist for GetItemShopItems: filters outside these three are dropped before any shop
        /// item is looked at.
        /// </summary>
        private HashSet<MenuOptionFilter> ItemShopFilters =
            new HashSet<MenuOptionFilter>(new[] {MenuOptionFilter.Face, MenuOptionFilter.Hair, MenuOptionFilter.Other});

        public SliderItemFactoryLogicImpl()
        {
        }

        public List<BuySkillSliderItem> GetBuySkillSliderItems()
        {
            List<BuySkillSliderItem> buySkillSliderItems = new List<BuySkillSliderItem>();

            GamePlayer player = charDataContainer.ActivePlayer;
            // Default skills and skills the player already has are left out.
            IEnumerable<Skill> notOwnedSkills =
                skillData.GetAllNonDefaultSkills().Where(s => !player.PlayerSkills.HasSkill(s.SkillId));
            foreach (Skill skill in notOwnedSkills)
            {
                BuySkillHandler buySkillHandler = new BuySkillHandler(player, skill, popupService,
                    serverConnectionService, analyticsService);
                BuySkillSliderItem buySkillSliderItem = new BuySkillSliderItem(buySkillHandler, skill, player);
                // Skills of the exact equipped class go to the front and the others to the back,
                // so the front group comes out reversed. For example, A (own class), B, C (own
                // class) ends as C, A, B.
                if (IsSkillForPlayerClass(skill, player))
                {
                    buySkillSliderItems.Insert(0, buySkillSliderItem);
                }
                else
                {
                    buySkillSliderItems.Add(buySkillSliderItem);
                }
            }

            return buySkillSliderItems;
        }

        public List<BuyItemSliderItem> GetItemShopItems(params MenuOptionFilter[] filters)
        {
            List<BuyItemSliderItem> buyItemSliderItems = new List<BuyItemSliderItem>();

            List<MenuOptionFilter> equippableFilters = new List<MenuOptionFilter>();
            List<MenuOptionFilter> consumableFilters = new List<MenuOptionFilter>();
            // Splits the accepted filters into equippable and consumable groups using
            // MenuOptionFilterUtils.IsEquippableFilter.
            foreach (var filter in filters)
            {
                if (!ItemShopFilters.Contains(filter))
                {
                    continue;
                }

                if (MenuOptionFilterUtils.IsEquippableFilter(filter))
                {
                    equippableFilters.Add(filter);
                }
                else
                {
                    consumableFilters.Add(filter);
                }
            }

            // With no accepted filter there is nothing to show, so the shop data is not read.
            if (equippableFilters.Count == 0 && consumableFilters.Count == 0)
            {
                return buyItemSliderItems;
            }

            var player = charDataContainer.ActivePlayer;

            foreach (BuyItemTemplate itemShopItem in shopData.ItemShopItems)
            {
                BuyEquipableItemTemplate equippableBuyItemTemplate = itemShopItem as BuyEquipableItemTemplate;
                // An equippable offer is skipped entirely when no equippable filter was given,
                // since the else branch requires a non-equippable template.
                if (equippableBuyItemTemplate != null && equippableFilters.Count > 0)
                {
                    GenderAppearanceTemplate genderAppearanceTemplate =
                        equippableBuyItemTemplate.EmulatedEquippableItem.Appearance as GenderAppearanceTemplate;
                    foreach (var filter in equippableFilters)
                    {
                        // Matches the slot name against the filter name ignoring case. The break
                        // stops after the first add, so an offer appears once even if a filter is
                        // passed twice.
                        if (String.Compare(equippableBuyItemTemplate.EmulatedEquippableItem.EquipSlot.ToString(),
                                filter.ToString(),
                                StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // Offers without a gender-specific appearance suit everyone; gendered
                            // ones must match the player's gender.
                            if (genderAppearanceTemplate == null ||
                                genderAppearanceTemplate.Gender == player.PlayerCommonData.Gender)
                            {
                                buyItemSliderItems.Add(new BuyEquipableItemSliderItem(player, buyItemActionHandler,
                                    equippableBuyItemTemplate));
                                break;
                            }
                        }
                    }
                }
                else if (equippableBuyItemTemplate == null && consumableFilters.Count > 0)
                {
                    buyItemSliderItems.Add(new BuyItemSliderItem(
                        player, buyItemActionHandler, itemShopItem));
                }
            }
            
            buyItemSliderItems.Sort();
            return buyItemSliderItems;
        }

        public List<BuyItemSliderItem> GetBlacksmithItems(params MenuOptionFilter[] filters)
        {
            List<BuyItemSliderItem> buyItemSliderItems = new List<BuyItemSliderItem>();

            // Unlike the item shop, any filter is allowed here; passing none at all gives an empty
            // list.
            if (filters.Length == 0)
            {
                return buyItemSliderItems;
            }

            GamePlayer player = charDataContainer.ActivePlayer;
            List<BuyEquipableItemTemplate> equipableItemTemplates = new List<BuyEquipableItemTemplate>();
            foreach (var buyEquipableItemTemplate in shopData.BlacksmithItems)
            {
                // The first pass keeps templates whose slot name matches some filter, once each
                // thanks to the break. The second pass applies the gender rule.
                foreach (var filter in filters)
                {
                    if (String.Compare(buyEquipableItemTemplate.EmulatedEquippableItem.EquipSlot.ToString(),
                            filter.ToString(),
                            StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        equipableItemTemplates.Add(buyEquipableItemTemplate);
                        break;
                    }
                }
            }

            foreach (var shopEquipmentItem in equipableItemTemplates)
            {
                GenderAppearanceTemplate genderAppearanceTemplate =
                    shopEquipmentItem.EmulatedEquippableItem.Appearance as GenderAppearanceTemplate;
                if (genderAppearanceTemplate == null ||
                    genderAppearanceTemplate.Gender == player.PlayerCommonData.Gender)
                {
                    buyItemSliderItems.Add(new BuyEquipableItemSliderItem(
                        player, buyItemActionHandler, shopEquipmentItem));
                }
            }

            buyItemSliderItems.Sort();
            return buyItemSliderItems;
        }

        public List<InventorySkillSliderItem> GetInventorySkillItems()
        {
            List<InventorySkillSliderItem> inventorySkillSliderItems = new List<InventorySkillSliderItem>();

            GamePlayer player = charDataContainer.ActivePlayer;
            // Skills in the equipped class's tree are inserted at the front, which reverses their
            // relative order. The rest are appended in source order.
            foreach (Skill skill in player.PlayerSkills.GetSkills())
            {
                InventorySkillSliderItem inventorySkillSliderItem = new InventorySkillSliderItem(skill, player);
                if (inventorySkillSliderItem.BelongsToEquippedPlayerClass())
                {
                    inventorySkillSliderItems.Insert(0, inventorySkillSliderItem);
                }
                else
                {
                    inventorySkillSliderItems.Add(inventorySkillSliderItem);
                }
            }

            return inventorySkillSliderItems;
        }

        public List<InventoryItemSliderItem> GetInventoryItems(params MenuOptionFilter[] filters)
        {
            List<InventoryItemSliderItem> inventoryItemSliderItems = new List<InventoryItemSliderItem>();

            GamePlayer player = charDataContainer.ActivePlayer;
            // One action handler is shared by every entry built in this call.
            InventoryActionHandler inventoryActionHandler = new InventoryActionHandler(serverConnectionService, player);

            List<InventoryEquippableItemSliderItem> classNotEquippedInventoryItemSliderItems =
                new List<InventoryEquippableItemSliderItem>();
            foreach (Item item in player.PlayerInventory.Items.Values)
            {
                // There is no break after a match, so passing the same filter twice adds the item
                // twice.
                foreach (var filter in filters)
                {
                    if (filterApplies(filter, player, item))
                    {
                        EquippableItem equippableItem = item as EquippableItem;
                        if (equippableItem != null)
                        {
                            InventoryEquippableItemSliderItem inventoryEquippableItemSliderItem =
                                new InventoryEquippableItemSliderItem(equippableItem, player, inventoryActionHandler);
                            // Class-matching equipped items go to the front now, and
                            // class-matching unequipped ones wait in a side list. Other
                            // equippables and all non-equippable items are appended in inventory
                            // order.
                            if (inventoryEquippableItemSliderItem.IsMatchingPlayerClass())
                            {
                                if (equippableItem.IsEquipped)
                                {
                                    inventoryItemSliderItems.Insert(0, inventoryEquippableItemSliderItem);
                                }
                                else
                                {
                                    classNotEquippedInventoryItemSliderItems.Add(inventoryEquippableItemSliderItem);
                                }
                            }
                            else
                            {
                                inventoryItemSliderItems.Add(inventoryEquippableItemSliderItem);
                            }
                        }
                        else
                        {
                            // Plain items get the effects service so that duration items can be
                            // checked.
                            InventoryItemSliderItem inventoryItemSliderItem =
                                new InventoryItemSliderItem(item, player, inventoryActionHandler, itemEffectsService);
                            inventoryItemSliderItems.Add(inventoryItemSliderItem);
                        }
                    }
                }
            }

            // Inserting each waiting item at index 0 puts them ahead of the equipped ones, in
            // reverse. For example, equipped E, unequipped U1 then U2, and other O give U2, U1, E,
            // O.
            foreach (InventoryItemSliderItem itemSliderItem in classNotEquippedInventoryItemSliderItems)
            {
                inventoryItemSliderItems.Insert(0, itemSliderItem);
            }

            return inventoryItemSliderItems;
        }

        public List<EquipSkillSlotHandler> GetEquipSkillSlotHandlers()
        {
            List<EquipSkillSlotHandler> equipSkillSlotHandlers = new List<EquipSkillSlotHandler>();
            GamePlayer player = charDataContainer.ActivePlayer;
            List<EquippedSkill> equippedSkills = playerService.GetEquippedSkills();
            // Slots run from 0 to SkillEquipLevel inclusive, so a level of 2 gives three handlers,
            // for slots 0, 1 and 2.
            for (byte slot = 0; slot <= player.PlayerCommonData.SkillEquipLevel; slot++)
            {
                // A slot with no equipped skill gets the default EquippedSkill from
                // FirstOrDefault. If several skills share a slot, the first wins.
                EquippedSkill equippedSkillForSlot = equippedSkills.FirstOrDefault(es => es.EquippedSlot == slot);
                EquipSkillSlotHandler equipSkillSlotHandler = new EquipSkillSlotHandler(playerService,
                    popupService, serverConnectionService, slot, equippedSkillForSlot);
                equipSkillSlotHandlers.Add(equipSkillSlotHandler);
            }

            return equipSkillSlotHandlers;
        }

        private bool filterApplies(MenuOptionFilter filter, GamePlayer player, Item item)
        {
            EquippableItem equippableItem = item as EquippableItem;
            if (equippableItem != null)
            {
                // PANTS and TOP both answer to the Armor filter. Every other slot must match the
                // filter by name, ignoring case.
                String slotFilter = equippableItem.EquipSlot == EquipSlot.PANTS ||
                                    equippableItem.EquipSlot == EquipSlot.TOP
                    ? MenuOptionFilter.Armor.ToString()
                    : equippableItem.EquipSlot.ToString();
                return String.Compare(slotFilter, filter.ToString(), StringComparison.OrdinalIgnoreCase) == 0;
            }

            // Anything that is not equippable appears only under Other.
            return filter == MenuOptionFilter.Other;
        }

        private bool IsSkillForPlayerClass(Skill skill, GamePlayer player)
        {
            // Exact class equality, narrower than the tree test InventorySkillSliderItem uses.
            return skill.PlayerClass == player.PlayerCommonData.PlayerClassTemplate.PlayerClass;
        }
    }
}
