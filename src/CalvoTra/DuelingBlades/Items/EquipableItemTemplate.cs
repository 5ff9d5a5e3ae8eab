/*
 * Template for gear. It fixes the slot and player class and carries defense, strength and agility
 * values. HasRequirements is true only when the player owns its class, and purchases are logged as
 * equippable under the slot name.
 */
using CalvoTra.UnityCommons.Analytics;
using PlayerItems = CalvoTra.DuelingBlades.Player.Items;

namespace CalvoTra.DuelingBlades.Items
{
    public class EquipableItemTemplate : ItemTemplate
    {
        public readonly PlayerItems.EquipSlot Slot;
        public readonly Player.PlayerClass PlayerClass;
        /// <summary>
        /// Unlike Slot and PlayerClass, these stat fields are not readonly and can change after
        /// construction.
        /// </summary>
        public int Defense;
        public int Strength;
        public int Agility;

        public EquipableItemTemplate(int itemId, string name, string description, int buyPrice, int sellPrice, int fbPrice, RareType rareType,
            PlayerItems.EquipSlot slot, Player.PlayerClass playerClass, int defense, int strength, int agility, ItemType itemType)
            : base(itemId, name, description, buyPrice, sellPrice, fbPrice, rareType, itemType)
        {
            this.Slot = slot;
            this.PlayerClass = playerClass;
            this.Defense = defense;
            this.Strength = strength;
            this.Agility = agility;
        }

        public override bool HasRequirements(Player.GamePlayer player)
        {
            // Ownership of the exact class decides, not which class is equipped.
            return player.PlayerCommonData.OwnedClasses.Contains(PlayerClass);
        }

        public override void LogItemPurchase(AnalyticsService analyticService, int currentLevel, string currency,
            int amount)
        {
            analyticService.LogItemPurchase(ItemLogType.EQUIPPABLE.ToString(), Slot.ToString(), Name, currentLevel, currency, amount);
        }
    }
}
