/*
 * Maps a received ServerPacketImpl to an IServerRequest, with a separate init step.
 */
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.DuelingBlades.Network
{
	public interface IServerRequestFactory
	{
		void init();
		IServerRequest getServerRequest(ServerPacketImpl serverPacket);
	}
}
