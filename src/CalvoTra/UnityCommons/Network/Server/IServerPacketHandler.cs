/*
 * Handles incoming data for a connection, given its read state object.
 */
namespace CalvoTra.UnityCommons.Network.Server
{
	public interface IServerPacketHandler
	{
		void handlePacket (IConnection connection, ReadStateObject byteBuffer);
	}
}
