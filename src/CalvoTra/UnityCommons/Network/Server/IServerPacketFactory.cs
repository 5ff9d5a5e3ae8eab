/*
 * Builds a server packet from its id, the read buffer and the connection it arrived on.
 */
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.UnityCommons.Network.Server
{
	public interface IServerPacketFactory
	{
		ServerPacketImpl createServerPacket (IConnection connection, PacketId packetId, ByteBuffer readBuffer);
		void init ();
	}
}
