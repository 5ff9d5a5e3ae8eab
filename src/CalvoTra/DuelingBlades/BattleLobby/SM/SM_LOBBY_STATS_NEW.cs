/*
 * Decodes a server packet with lobby statistics: a reward modifier and facts about the current
 * opponent, each read in turn from the buffer in readPacket.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.Duelingblades.BattleLobby.SM
{
	public class SM_LOBBY_STATS_NEW : ServerPacketImpl
	{
		public float RewardModifier;
		public int SameOpponentCount;
		public byte OponnentLevel;
		public int OponnentBp;
		public int OpponentCurrentStreak;

		public SM_LOBBY_STATS_NEW (IConnection connection, IProtocol protocol, ByteBuffer readBuffer) : base(connection, protocol, readBuffer)
		{
		}

		public override void readPacket ()
		{
			// The wire order is fixed as float, int, byte, int, int. Reordering these calls would
			// misalign every value read after the change.
			RewardModifier = readFloat ();
			SameOpponentCount = readInt ();
			OponnentLevel = readByte ();
			OponnentBp = readInt ();
			OpponentCurrentStreak = readInt ();
		}
	}
}
