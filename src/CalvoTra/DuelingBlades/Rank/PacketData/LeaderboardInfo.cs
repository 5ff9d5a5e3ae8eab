/*
 * Packet data naming a leaderboard type and a page index, each serialized as one byte: the type
 * first, then the index.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Rank.PacketData
{
	public class LeaderboardInfo : IPacketData
	{
		public RankInfoType RankInfoType ;
		public byte Index;

		public LeaderboardInfo(){}

		public LeaderboardInfo(RankInfoType rankInfoType, byte index){
			this.RankInfoType = rankInfoType;
			this.Index = index;
		}
		
		public virtual void writeMe(IProtocol protocol, ByteBuffer writeBuffer)
		{
			// The enum is cast to byte, so only values from 0 to 255 keep their meaning on the
			// wire.
			protocol.writeByte (writeBuffer, (byte)this.RankInfoType);
			protocol.writeByte (writeBuffer, this.Index);
		}

		public virtual void readMe(IProtocol protocol, ByteBuffer readBuffer)
		{
			// readEnum returns an object, so it is unboxed into RankInfoType; the index follows as
			// a byte.
			this.RankInfoType = (RankInfoType)((object)protocol.readEnum(readBuffer, typeof(RankInfoType)));
			this.Index = protocol.readByte (readBuffer);
		}

		public override string ToString ()
		{
			return "[LeaderBoardInfo RankInfo=" + RankInfoType.ToString () + ", index=" + Index + "]";
		}
	}
}
