/*
 * Acts on a received server packet when run.
 */
namespace CalvoTra.UnityCommons.Network.Server
{
	public interface IServerRequest
	{
		void run (ServerPacketImpl serverPacket);
	}
}
