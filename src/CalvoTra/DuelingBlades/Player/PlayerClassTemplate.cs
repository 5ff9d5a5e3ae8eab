/*
 * Holds one class's fixed base values: max HP, strength, defense, agility and attack stats.
 * PlayerCommonData swaps in a whole new template whenever the player's class changes.
 */
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.Player;


namespace CalvoTra.DuelingBlades.Player
{
    public class PlayerClassTemplate
    {
        public readonly PlayerClass PlayerClass;

        public readonly int MaxHp;

		public readonly int Strength;

		public readonly int Defense;

		public readonly int Agility;

        public readonly AttackStatsTemplate AttackStatsTemplate;

        /// <summary>
        /// Values are stored as given, without validation. All fields are readonly, so a template
        /// cannot change after it is built.
        /// </summary>
        public PlayerClassTemplate(PlayerClass playerClass, int maxHp, int strength, int defense
		                          , int agility, AttackStatsTemplate attackStatsTemplate)
        {
            this.PlayerClass = playerClass;
			this.MaxHp = maxHp;
			this.Strength = strength;
			this.Defense = defense;
			this.Agility = agility;
            this.AttackStatsTemplate = attackStatsTemplate;
        }
    }
}
