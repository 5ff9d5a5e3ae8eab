/*
 * A packet sent by the client, which fills its buffer through writePacket.
 */
namespace CalvoTra.UnityCommons.Network.Client
{
	public interface IClientPacket : IPacket
	{
		void writePacket ();
	}
}
