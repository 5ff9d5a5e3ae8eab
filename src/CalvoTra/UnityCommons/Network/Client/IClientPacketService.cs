/*
 * Turns a client packet template into a packet.
 */
namespace CalvoTra.UnityCommons.Network.Client
{
	public interface IClientPacketService
	{
		IClientPacket generatePacket (IClientPacketTemplate clientPacketTemplate);
	}
}
