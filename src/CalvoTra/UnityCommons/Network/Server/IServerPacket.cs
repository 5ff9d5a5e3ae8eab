/*
 * A packet from the server, which parses its buffer through readPacket.
 */
namespace CalvoTra.UnityCommons.Network.Server
{
	public interface IServerPacket : IPacket
	{
		void readPacket ();
	}
}
