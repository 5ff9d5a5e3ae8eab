
/*
 * Tracks a player's total exp and derives the level and the progress within that level from
 * PlayerExpData. SetExp and AddExp recalculate these values and then raise the level-up
 * notifications. The constructor sets only the level. Progress fields stay 0 until the first
 * SetExp or AddExp, and Percent divides by ExpForNextLevel, so it needs one of those calls first.
 */
namespace CalvoTra.DuelingBlades.Player
{
	public class PlayerExp
	{
		public delegate void PlayerLeveledUp();
		
		public event PlayerLeveledUp OnPlayerLeveledUp;

		private DataContainers.PlayerExpData expData;


		private int exp;
		
		private int expOnThisLevel;
		
		private int expForNextLevel;

		private byte level;

		public PlayerExp(DataContainers.PlayerExpData expData, byte level)
		{
			this.expData = expData;
			this.level = level;
		}

		/// <summary>
		/// OnPlayerLeveledUp fires once per level gained, the global event once per call, and
		/// neither fires for level loss.
		/// </summary>
		public void SetExp(int value)
		{
			byte lvlPre = this.level;
			this.RecalculateExp(value);
			
			if(this.OnPlayerLeveledUp != null)
			{
				// Counts up from the old level. For example, going from level 3 to 5 fires the
				// event for levels 3 and 4, which is twice.
				for(int lvl = lvlPre; lvl < this.level; lvl++)
				{
					this.OnPlayerLeveledUp();
				}
			}

			if(this.level > lvlPre)
			{
				GlobalEventManager.PlayerLeveledUp();	
			}
		}

		public void AddExp(int value)
		{
			// The gain is added to the stored total, and SetExp then derives everything from the
			// new total.
			int newExp = this.exp + value;
			this.SetExp(newExp);
		}
		private void ProcessLevelUpCallbacks(byte lvlPre)
		{
			if(this.level > lvlPre && this.OnPlayerLeveledUp != null)
			{
				this.OnPlayerLeveledUp();
			}
			
			if(this.level > lvlPre)
			{
				GlobalEventManager.PlayerLeveledUp();	
			}
		}

		public int Exp
		{
			get
			{
				return this.exp;
			}
		}
		
		public int ExpGainedOnThisLevel
		{
			get
			{
				return this.expOnThisLevel;
			}
		}
		
		public int ExpForNextLevel
		{
			get
			{
				return this.expForNextLevel;
			}
		}

		public byte Level
		{
			get
			{
				return this.level;
			}
		}
		/// <summary>
		/// Changes only the level. Exp and the progress fields keep their previous values until the
		/// next SetExp.
		/// </summary>
		public void SetLevel(byte level)
		{
			this.level = level;
		}

		public byte Percent
		{
			get
			{
				// Example: with 60 exp gained on a 150-exp level, the result is 6000 / 150 = 40.
				return (byte) (100 * this.ExpGainedOnThisLevel / this.ExpForNextLevel);
			}
		}

		private void RecalculateExp(int newExp)
		{
			this.exp = newExp;
			
			this.level = this.expData.GetLevelByExp(newExp);
			
			// Example: suppose the level comes out as 3, GetExpForLevel(3) is 100 and
			// GetExpForLevel(4) is 250. A total of 160 then gives expOnThisLevel = 60 and
			// expForNextLevel = 150.
			int currentExp = this.expData.GetExpForLevel(this.level);
			
			int expForNextLevel = this.expData.GetExpForLevel((byte)(this.level + 1));

			this.expOnThisLevel = this.exp - currentExp;
			this.expForNextLevel = expForNextLevel - currentExp;
		}
	}
}
