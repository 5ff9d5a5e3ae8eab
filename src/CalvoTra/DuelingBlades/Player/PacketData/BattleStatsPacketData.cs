/*
 * Receives a player's battle record as five ints. This type is read-only on the client, so writeMe
 * throws NotSupportedException instead of serialising.
 */
using System;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.DuelingBlades.Skills.PacketData;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Player.PacketData
{
	public class BattleStatsPacketData : IPacketData
	{
		public int Battles;
		public int Wins;
		public int Losses;
		public int LongestStreak;
		public int CurrentStreak;
		
		public BattleStatsPacketData ()
		{
		}
		
		
		#region IPacketData implementation
		/// <summary>
		/// The sender must write the values in exactly this order: Battles, Wins, Losses,
		/// LongestStreak, CurrentStreak. If the order differs, values land in the wrong fields and
		/// nothing flags an error.
		/// </summary>
		public virtual void readMe (IProtocol protocol, ByteBuffer readBuffer)
		{
			this.Battles = protocol.readInt(readBuffer);
			this.Wins = protocol.readInt(readBuffer);
			this.Losses = protocol.readInt(readBuffer);
			this.LongestStreak = protocol.readInt(readBuffer);
			this.CurrentStreak = protocol.readInt(readBuffer);
		}

		public void writeMe (IProtocol protocol, ByteBuffer writeBuffer)
		{
			throw new NotSupportedException ();
		}
		#endregion
	}
}
