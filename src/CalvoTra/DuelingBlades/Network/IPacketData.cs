/*
 * Packet payload that writes itself to, and reads itself from, a ByteBuffer through an IProtocol.
 */
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Network
{
	public interface IPacketData
	{
		void writeMe(IProtocol protocol, ByteBuffer writeBuffer);
		void readMe(IProtocol protocol, ByteBuffer readBuffer);
	}
}
