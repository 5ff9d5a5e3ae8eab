/*
 * Holds a player's persistent state: identity, owned classes, class template, stats, exp,
 * currencies, AP and class points. The constructor links leveling to class points. Each level the
 * PlayerExp object reports adds CP_PER_LEVEL_UP through the ClassPoints setter, which announces
 * the change globally.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.DuelingBlades.Config;

namespace CalvoTra.DuelingBlades.Player
{
	public class PlayerCommonData
	{
		public readonly Gender Gender;

		public readonly string Name;

		public List<PlayerClass> OwnedClasses = new List<PlayerClass>();

		private PlayerClassTemplate playerClassTemplate;

		public readonly PlayerStats PlayerStats;

		public PlayerExp Exp;

		public int Bp;
		
		private int ap;
		
		/// <summary>
		/// The Ap setter compares against the GameConfig "MAX_AP" parameter, not this field.
		/// </summary>
		private readonly int MAX_AP = 10;

		public int Gold;
		
		public int Diamonds;
		
		public int FacebookCredits;
		
		public byte SkillEquipLevel;
		
		private int classPoints;
		
		private readonly int CP_PER_LEVEL_UP = 5;
		
		public long LastApReplenishTimeMs;
		
		public int SlotMachineSpins;

		/// <summary>
		/// The level-up handler is attached to the PlayerExp object passed in here. A different
		/// PlayerExp assigned to Exp later does not award class points unless it is subscribed too.
		/// </summary>
		public PlayerCommonData(string name, Gender gender, PlayerClassTemplate playerClassTemplate
		                        , PlayerStats playerStats, PlayerExp exp, int battlePoints)
		{
			this.Name = name;
			this.Gender = gender;
			this.Exp = exp;
			this.playerClassTemplate = playerClassTemplate;
			this.PlayerStats = playerStats;
			this.Bp = battlePoints;
			
			this.Exp.OnPlayerLeveledUp += this.AddCpOnLeveledUp;
		}

		public PlayerClassTemplate PlayerClassTemplate
		{
			get
			{
				return this.playerClassTemplate;
			}
		}

		public byte Level
		{
			get
			{
				return this.Exp.Level;
			}
		}

		public int Ap
		{
			get
			{
				return this.ap;
			}
			set
			{
				int max_ap = GameConfig.GetIntParam("MAX_AP");
				// Any value at or above the configured maximum stamps LastApReplenishTimeMs with
				// the current server time. Values below it leave the timestamp unchanged.
				if(value >= max_ap)
				{
					this.LastApReplenishTimeMs = UnityCommons.Util.DateUtil.ServerTime.GetServerTime();
				}
				this.ap = value;
			}
		}

		public int ClassPoints
		{
			get
			{
				return this.classPoints;
			}
			set
			{
				int oldValue = this.classPoints;
				// The new value is stored before the event fires, so listeners reading ClassPoints
				// see it. CpChanged also fires when the value does not change.
				this.classPoints = value;
				GlobalEventManager.CpChanged(oldValue, value);
			}
		}
		
		private void AddCpOnLeveledUp()
		{
			// Each call adds 5. SetExp calls this once per level gained, so a jump of two levels
			// adds 10.
			ClassPoints += this.CP_PER_LEVEL_UP;
		}
		
		public void SetPlayerClassTemplate(PlayerClassTemplate playerClassTemplate)
		{
			this.playerClassTemplate = playerClassTemplate;
			
			// Both references are updated before PlayerClassChanged fires, so listeners see the
			// new template on this object and on PlayerStats.
			this.PlayerStats.PlayerClassTemplate = this.playerClassTemplate;

			GlobalEventManager.PlayerClassChanged();
		}
	}
}
