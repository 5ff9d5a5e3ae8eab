/*
 * Packet data for one top-ranked player row, read in the order rank, name, BP, level and win
 * percentage. writeMe writes nothing.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Rank.PacketData
{
	public class TopRankInfo : IPacketData
	{
		public long Rank;
		public string Name;
		public int Bp;
		public byte Level;
		public byte WinPercentage;

		public TopRankInfo(){}

		public virtual void writeMe(IProtocol protocol, ByteBuffer writeBuffer)
		{
		}

		public virtual void readMe(IProtocol protocol, ByteBuffer readBuffer)
		{
			// The rank is read as a short and widened into the long field, so received values stay
			// within the short range.
			this.Rank = protocol.readShort(readBuffer);
			this.Name = protocol.readString (readBuffer);
			this.Bp = protocol.readInt (readBuffer);
			this.Level = protocol.readByte (readBuffer);
			this.WinPercentage = protocol.readByte (readBuffer);
		}
	}
}
