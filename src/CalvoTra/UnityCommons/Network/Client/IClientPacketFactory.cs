/*
 * Builds client packets from templates; init prepares the factory.
 */
namespace CalvoTra.UnityCommons.Network.Client
{
	public interface IClientPacketFactory
	{
		void init ();
		IClientPacket createClientPacket (IClientPacketTemplate clientPacketTemplate);
	}
}
