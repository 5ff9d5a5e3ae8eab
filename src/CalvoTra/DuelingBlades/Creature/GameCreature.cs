using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.Player;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Creature
{
	/// <summary>
	/// Base class for objects that can be involved in a game that take actions in battle rooms.
	/// </summary>
	/// <seealso cref="GameCreatureManager"/>
	public abstract class GameCreature
	{
		/// <summary>
		/// Holds the battle data for this creature; assigned through the BattleInfo property.
		/// </summary>
		private BattleInfo battleInfo;
		public GameObject CreatureGameObject;
		/// <summary>
		/// Human-readable name.
		/// </summary>
		public abstract string Name { get; }
		/// <summary>
		/// The stats values for this creature to compute attacks against others with.
		/// </summary>
		public abstract AttackStatsTemplate AttackStats { get; }

		public BattleInfo BattleInfo
		{
			get { return battleInfo;}
			// Assignment also links the skill list back to this creature; a null value throws
			// here.
			set { battleInfo = value; battleInfo.AffectingSkills.AffectedCreature = this; }
		}

		/// <summary>
		/// Gets the 'skill bar'/skills that the creature has available to use.
		/// <para>Should be a fixed size for current implementations.</para>
		/// </summary>
		public abstract int[] GetEquippedSkillIds();
		/// <summary>
		/// The class of the creature.
		/// </summary>
		public abstract PlayerClass GetEquippedClass();
		public abstract Gender GetGender();
	}

}
