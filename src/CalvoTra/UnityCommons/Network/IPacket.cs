/*
 * Any packet, exposing the byte buffer that holds its data.
 */
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.UnityCommons.Network
{
	public interface IPacket
	{
		ByteBuffer ByteBuffer ();
	}
}
