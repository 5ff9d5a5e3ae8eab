using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.UnityCommons.Network.Server
{
	/// <summary>
	/// The bytes received on a connection and how far the packet handler got through them.
	/// </summary>
	public class ReadStateObject
	{
		public ByteBuffer ReadBuffer;
		public ReadState ReadState = ReadState.Start;
		public int ReadingPacketSize;

		public ReadStateObject(ByteBuffer readBuffer)
		{
			ReadBuffer = readBuffer;
		}
	}
}
