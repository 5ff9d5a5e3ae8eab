/*
 * Decodes a server packet holding a list of FbAlly entries: a short count, then that many entries,
 * each read with readPacketData.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.UnityCommons.Network;

namespace CalvoTra.Duelingblades.Friends.SM
{
	public class SM_FB_FRIENDS_ALLIES : ServerPacketImpl
	{
		public FbAlly[] FbAllies;

		public SM_FB_FRIENDS_ALLIES (IConnection connection, IProtocol protocol, ByteBuffer readBuffer)
			: base (connection, protocol, readBuffer)
		{
		}

		public override void readPacket ()
		{
			readAllies ();
		}

		private void readAllies()
		{
			// For example, a count of 3 makes a three-element array filled by three reads in a
			// row, and 0 leaves it empty. A negative count makes the allocation throw.
			int size = readShort ();
			FbAllies = new FbAlly[size];
			for (int i = 0; i < size; i++) {
				FbAllies[i] = this.readPacketData<FbAlly>();
			}
		}


	}
}
