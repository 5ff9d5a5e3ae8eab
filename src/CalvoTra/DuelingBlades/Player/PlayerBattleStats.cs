/*
 * Keeps a player's running battle record. It stores totals for battles, wins and losses, plus the
 * current and longest win streaks. The three result methods each add one battle and update the
 * streaks.
 */
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Skills;
using UnityEngine;
using CalvoTra.UnityCommons.Util;

namespace CalvoTra.DuelingBlades.Player
{
	public class PlayerBattleStats
	{
		private int battles = 0;

		private int wins = 0;

		private int losses = 0;
		
		private int longestStreak = 0;
		
		private int currentStreak = 0;
		
		public PlayerBattleStats ()
		{
		}
		
		public int Battles
		{
			get
			{
				return this.battles;
			}
		}
		
		public int Wins
		{
			get
			{
				return this.wins;
			}
		}
		
		public int Losses
		{
			get
			{
				return this.losses;
			}
		}
		
		public int WinPercent
		{
			get
			{
				// Uses integer division, so the result is rounded down. For example, 3 wins in 7
				// battles gives 300 / 7 = 42. With no battles it returns 0 instead of dividing by
				// zero.
				if(this.Battles == 0) return 0;
				else return 100 * this.Wins / this.Battles;
			}
		}
		
		public int LongestStreak
		{
			get
			{
				return this.longestStreak;
			}
		}
		
		public int CurrentStreak
		{
			get
			{
				return this.currentStreak;
			}
			set
			{
				this.currentStreak = value;
			}
		}
		
		/// <summary>
		/// Overwrites every counter as given and does not check them against each other. It is
		/// meant for loading a stored record.
		/// </summary>
		public void SetValues(int battles, int wins, int losses, int longestStreak, int currentStreak)
		{
			this.losses = losses;
			this.battles = battles;
			this.wins = wins;
			this.longestStreak = longestStreak;
			this.currentStreak = currentStreak;
		}
		
		public void WonBattle()
		{
			this.wins++;
			this.battles++;
			this.currentStreak++;
			
			// The longest streak is only raised here, while a streak is running. Setting
			// CurrentStreak directly never updates it.
			if (this.currentStreak > this.longestStreak)
			{
				this.longestStreak = this.currentStreak;
			}
		}
		
		public void LostBattle()
		{
			this.losses++;
			this.battles++;
			this.currentStreak = 0;
		}
		
		/// <summary>
		/// A tie counts as a battle but not as a win or a loss. It also ends the streak, so Battles
		/// can exceed Wins + Losses.
		/// </summary>
		public void TiedBattle()
		{
			this.battles++;
			this.currentStreak = 0;
		}
	}
}
