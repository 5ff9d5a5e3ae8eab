/*
 * Decodes a server packet that lists transaction identifiers: a 16-bit signed count, then that
 * many strings read in order into KnownTransactionIds.
 */
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Util;
using CalvoTra.DuelingBlades.Network;

namespace CalvoTra.Duelingblades.Purchase.ItunesConnect.SM
{
	public class SM_ITUNES_KNOWN_TRANSACTIONS : ServerPacketImpl
	{
		public string[] KnownTransactionIds;

		public SM_ITUNES_KNOWN_TRANSACTIONS (IConnection connection, IProtocol protocol, ByteBuffer readBuffer) : base (connection, protocol, readBuffer)
		{
		}

		public override void readPacket ()
		{
			short arraySize = readShort ();
			// A negative count makes this allocation throw OverflowException, so the loop never
			// runs with it.
			KnownTransactionIds = new string[(int) arraySize];
			for (int i = 0; i < arraySize; i++) {
				KnownTransactionIds [i] = readString ();
			}
		}
	}
}
