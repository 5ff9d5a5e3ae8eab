/*
 * Decodes a server packet holding a single FbAlly. readPacket reads it with the generic
 * readPacketData helper and stores it in the public fbAlly field.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.Duelingblades.Friends.SM
{
	public class SM_FB_ALLY_STATUS_CHANGED : ServerPacketImpl
	{
		public FbAlly fbAlly;

		public SM_FB_ALLY_STATUS_CHANGED (IConnection connection, IProtocol protocol, ByteBuffer readBuffer)
			: base (connection, protocol, readBuffer)
		{
		}

		public override void readPacket ()
		{
			// This one FbAlly is the only value the packet reads.
			fbAlly = this.readPacketData<FbAlly>();
		}
	}
}
