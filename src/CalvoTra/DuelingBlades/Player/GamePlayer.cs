/*
 * Represents a player-controlled creature for battle. Most of the GameCreature overrides read
 * straight from the PlayerCommonData passed in: name, attack stats, class and gender. Equipped
 * skills come from PlayerSkills, filtered by the class of the current class template. The
 * constructor creates empty skills and missions objects. PlayerMail and CharacterGenerator stay
 * null until something assigns them.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.DuelingBlades.Skills;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Player
{
    public class GamePlayer : GameCreature
    {
        public readonly PlayerId Id;

        public readonly PlayerCommonData PlayerCommonData;

        public PlayerSkills PlayerSkills;

        public PlayerInventory PlayerInventory;

		public PlayerMissions PlayerMissions;
		
		public PlayerMail PlayerMail;

		public DuelingBladesCharacterGenerator CharacterGenerator;
		
        /// <summary>
        /// Starts with every counter at zero. Saved totals have to be loaded through
        /// PlayerBattleStats.SetValues.
        /// </summary>
        public PlayerBattleStats BattleStats = new PlayerBattleStats();

        public GamePlayer(PlayerId id, PlayerCommonData playerCommonData, PlayerInventory playerInventory)
        {
            Id = id;
            this.PlayerCommonData = playerCommonData;
            this.PlayerInventory = playerInventory;
            this.PlayerSkills = new PlayerSkills();
			this.PlayerMissions = new PlayerMissions();
        }

        public override string Name
        {
            get
            {
                return this.PlayerCommonData.Name;
            }
        }

        public override AttackStatsTemplate AttackStats
        {
            get
            {
                return this.PlayerCommonData.PlayerClassTemplate.AttackStatsTemplate;
            }
        }

        /// <summary>
        /// Builds a new array on each call. It holds the SkillId of each skill from
        /// GetEquippedSkills, in the same order.
        /// </summary>
        public override int[] GetEquippedSkillIds()
        {
            List<int> equippedSkillIdsList = new List<int>();
            foreach(EquippedSkill equippedSkill in GetEquippedSkills())
            {
                equippedSkillIdsList.Add(equippedSkill.Skill.SkillId);
            }
            return equippedSkillIdsList.ToArray();
        }

        public override PlayerClass GetEquippedClass()
        {
            return this.PlayerCommonData.PlayerClassTemplate.PlayerClass;
        }

        public override Gender GetGender()
        {
            return this.PlayerCommonData.Gender;
        }

        /// <summary>
        /// Stores the battle context on the inherited BattleInfo member. The player keeps no other
        /// battle link of its own.
        /// </summary>
        public void setBattleInfo(BattleInfo battleInfo)
        {
            BattleInfo = battleInfo;
        }

        public void SetGameObject(GameObject gameObject)
        {
            CreatureGameObject = gameObject;
        }

        /// <summary>
        /// The class is read from the template at call time. After
        /// PlayerCommonData.SetPlayerClassTemplate switches class, the next call returns that
        /// class's equipped skills.
        /// </summary>
        public List<EquippedSkill> GetEquippedSkills()
        {
            return this.PlayerSkills.getEquippedSkills(this.PlayerCommonData.PlayerClassTemplate.PlayerClass);
        }
		
		public override string ToString ()
		{
			return "Player: id= " + Id + " name= " + this.PlayerCommonData.Name;
		}
    }
}
