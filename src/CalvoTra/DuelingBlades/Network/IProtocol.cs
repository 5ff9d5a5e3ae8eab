/*
 * Wire codec for packets, with paired read and write methods for the primitives, strings, byte
 * arrays and nested IPacketData. A payload's readMe has to read values in the same order and with
 * the same types that its writeMe wrote them, or later fields are misread.
 */
using System;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.DuelingBlades.Network
{
	public interface IProtocol
	{
		int readPacketId(ByteBuffer buf);
		void writePacketId(ByteBuffer buf, int value);

		bool readBool(ByteBuffer buf);
		void writeBool(ByteBuffer buf, bool value);

		byte readByte(ByteBuffer buf);
		/// <summary>
		/// The write side of byte and short takes an int, so callers pass a wider value than the
		/// one read back.
		/// </summary>
		void writeByte(ByteBuffer buf, int value);

		short readShort(ByteBuffer buf);
		void writeShort(ByteBuffer buf, int value);

		int readInt(ByteBuffer buf);
		void writeInt(ByteBuffer buf, int value);

		long readLong(ByteBuffer buf);
		void writeLong(ByteBuffer buf, long value);

		float readFloat(ByteBuffer buf);
		void writeFloat(ByteBuffer buf, float value);

		double readDouble(ByteBuffer buf);
		void writeDouble(ByteBuffer buf, double value);

		String readString(ByteBuffer buf);
		void writeString(ByteBuffer buf, String value);

		/// <summary>
		/// readBytes takes its byte count from the caller, while writeBytes takes only the array.
		/// </summary>
		byte[] readBytes(ByteBuffer buf, int byteLength);
		void writeBytes(ByteBuffer buf, byte[] value);

		/// <summary>
		/// readEnum has no write counterpart and returns a boxed Enum of enumType that callers must
		/// cast.
		/// </summary>
		Enum readEnum(ByteBuffer buf, Type enumType);

		/// <summary>
		/// The caller names the payload type on read; on write the instance is passed as
		/// IPacketData.
		/// </summary>
		T readPacketData<T>(ByteBuffer buf) where T : IPacketData;
		void writePacketData(ByteBuffer buf, IPacketData packetData);
	}
}
