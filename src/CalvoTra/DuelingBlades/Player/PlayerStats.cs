/*
 * Derives max HP, agility, defense and strength from the class template, the current class's
 * equipped items and the active class-tree upgrades, and caches them in fields that the getters
 * return. Values are recomputed when the template or the upgrades are set. Once Init has
 * subscribed, they are also recomputed whenever the inventory raises OnEquippedItem. The
 * constructor computes nothing, so the getters return 0 until one of these happens.
 */
using CalvoTra.DuelingBlades.ClassTree;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Items;
using UnityEngine;
using System.Collections.Generic;

namespace CalvoTra.DuelingBlades.Player
{
public class PlayerStats {

		private PlayerClassTemplate playerClassTemplate;
		private readonly ClassTreeData classTreeData;

		private int maxHP;
		private int agility;
		private int defense;
		private int strength;

        private readonly PlayerInventory playerInventory;

		/// <summary>
		/// Filled by copying in SetActiveUpgrades, so later edits to the caller's list have no
		/// effect here.
		/// </summary>
		private List<ClassProgressionInfo> activeUpgrades = new List<ClassProgressionInfo>();

        public PlayerStats(ClassTreeData classTreeData, PlayerClassTemplate playerClassTemplate, PlayerInventory playerInventory)
		{

            this.classTreeData = classTreeData;
            this.playerClassTemplate = playerClassTemplate;
            this.playerInventory = playerInventory;
		}

        /// <summary>
        /// Each matching class-tree step adds this amount to a stat.
        /// </summary>
        private static readonly int BONUS = 5;

        public PlayerClassTemplate PlayerClassTemplate 
        {
			get
			{
				return playerClassTemplate;
			}
			set 
			{
				playerClassTemplate = value;
				RecalculateStats ();
			}
		}

		public void Init()
        {
          // Without this call, equipping items does not update the cached stats.
          playerInventory.OnEquippedItem += OnEquippedItem;
		}

		public void SetActiveUpgrades(List<ClassProgressionInfo> newActiveUpgrades)
        {
			activeUpgrades.Clear ();
			activeUpgrades.AddRange (newActiveUpgrades);
			RecalculateStats ();
		}

		public System.Collections.ObjectModel.ReadOnlyCollection<ClassProgressionInfo> GetActiveUpgrades()
        {
			// A read-only view of the live list, so it reflects later SetActiveUpgrades calls.
			return activeUpgrades.AsReadOnly ();
		}

        public void OnEquippedItem(RenderItem renderItem)
        {
            Debug.Log("Recalculate stats for player stats called!!!");
            RecalculateStats();
        }

		public int GetMaxHp()
        {
			return maxHP;
		}

        public int GetAgility()
        {
			return this.agility;
		}

		public int GetDefense()
        {
			return defense;
		}

		public int GetStrength()
        {
			return strength;
		}

		public void RecalculateStats()
        {
            int defense = 0;
            int power = 0;
            int agility = 0;
            // The map includes face and hair; null and non-equippable entries add nothing. Throws
            // when the current class has no slot map.
            foreach (var item in playerInventory.GetEquippedItems(playerClassTemplate.PlayerClass).Values)
            {
                var equippableItem = item as EquippableItem;
                if (equippableItem == null) continue;
                defense += equippableItem.ItemTemplate.Defense;
                power += equippableItem.ItemTemplate.Strength;
                agility += equippableItem.ItemTemplate.Agility;
            }

            // Max HP takes nothing from items, only the template value plus upgrade bonuses.
            maxHP = PlayerClassTemplate.MaxHp + GetBonusStats(PlayerStatType.HEALTH, BONUS);
            this.agility = PlayerClassTemplate.Agility + agility + GetBonusStats(PlayerStatType.AGILITY, BONUS);
			// Example: template defense 10, items giving 4 and 3, and two DEFENSE steps give 10 +
			// 7 + 10 = 27.
			this.defense = this.PlayerClassTemplate.Defense + defense + this.GetBonusStats(PlayerStatType.DEFENSE, BONUS);
            strength = PlayerClassTemplate.Strength + power + GetBonusStats(PlayerStatType.STRENGTH, BONUS);
		}

		/// <summary>
		/// Steps from 1 to level minus one count, NOVICE one step further: NOVICE level 3
		/// checks entries 1 to 3, any other class level 3 checks 1 and 2.
		/// </summary>
		private int GetBonusStats(PlayerStatType playerStatType, int addBonusAmount)
        {

			int retVal = 0;
            foreach (var cpi in activeUpgrades)
            {
                // Each upgrade adds its own bonus, so the same stat on several branches
                // accumulates. The branch's PlayerStats array must have an entry at index pl - 1:
                // NOVICE at level 3 reads index 3.
                var classBranchTemplate = classTreeData.GetClassBranchTemplate(cpi.PlayerClass);
                var pl = cpi.ProgressionLevel;
                if (cpi.PlayerClass == PlayerClass.NOVICE)
                {
                    pl++;
                }
                for (var i = 1; i < pl; ++i)
                {
                    if (classBranchTemplate.PlayerStats[i] != playerStatType) continue;
                    retVal += addBonusAmount;
                }
            }

			return retVal;
		}
	}
}
