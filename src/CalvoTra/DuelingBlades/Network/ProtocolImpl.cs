/*
 * Reads and writes every value through the ByteBuffer's own get and put calls. The buffer's
 * position therefore moves on by each value's size, and the buffer's byte order applies to shorts,
 * ints, longs, floats and doubles. Packet data types call back into these methods from their
 * readMe and writeMe, so the field order must be the same on both sides.
 */
using System;
using System.Text;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Network
{
	/// <summary>
	/// The game's wire format, in the buffer's byte order: the packet id and enums as one unsigned
	/// byte, bools as one byte, strings as a short byte count followed by their UTF-8 bytes.
	/// </summary>
	public class ProtocolImpl : IProtocol
	{
		/// <summary>
		/// Ids are read unsigned, from 0 to 255; writePacketId keeps only the low byte of the value
		/// it is given.
		/// </summary>
		public int readPacketId(ByteBuffer buf)
		{
			return buf.get();
		}

		public void writePacketId(ByteBuffer buf, int value)
		{
			buf.put((byte) value);
		}

		/// <summary>
		/// Any nonzero byte reads as true, while writeBool only ever sends 0 or 1.
		/// </summary>
		public bool readBool(ByteBuffer buf)
		{
			return buf.get() != 0;
		}

		public void writeBool(ByteBuffer buf, bool value)
		{
			buf.put((byte) (value ? 1 : 0));
		}

		public byte readByte(ByteBuffer buf)
		{
			return buf.get();
		}

		public void writeByte(ByteBuffer buf, int value)
		{
			buf.put((byte) value);
		}

		public short readShort(ByteBuffer buf)
		{
			return buf.getShort();
		}

		public void writeShort(ByteBuffer buf, int value)
		{
			buf.putShort((short) value);
		}

		public int readInt(ByteBuffer buf)
		{
			return buf.getInt();
		}

		public void writeInt(ByteBuffer buf, int value)
		{
			buf.putInt(value);
		}

		public long readLong(ByteBuffer buf)
		{
			return buf.getLong();
		}

		public void writeLong(ByteBuffer buf, long value)
		{
			buf.putLong(value);
		}

		public float readFloat(ByteBuffer buf)
		{
			return buf.getFloat();
		}

		public void writeFloat(ByteBuffer buf, float value)
		{
			buf.putFloat(value);
		}

		public double readDouble(ByteBuffer buf)
		{
			return buf.getDouble();
		}

		public void writeDouble(ByteBuffer buf, double value)
		{
			buf.putDouble(value);
		}

		/// <summary>
		/// The string's short byte count comes first, then that many UTF-8 bytes: "abc" takes 2 + 3
		/// = 5 bytes, and a two-byte character counts as 2.
		/// </summary>
		public String readString(ByteBuffer buf)
		{
			return Encoding.UTF8.GetString(readBytes(buf, buf.getShort()));
		}

		/// <summary>
		/// A null string goes out as an empty one.
		/// </summary>
		public void writeString(ByteBuffer buf, String value)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(value ?? "");
			buf.putShort((short) bytes.Length);
			buf.put(bytes);
		}

		public byte[] readBytes(ByteBuffer buf, int byteLength)
		{
			byte[] bytes = new byte[byteLength];
			buf.get(bytes);
			return bytes;
		}

		public void writeBytes(ByteBuffer buf, byte[] value)
		{
			buf.put(value);
		}

		/// <summary>
		/// The byte is read unsigned, so only enum values from 0 to 255 survive a write and a read.
		/// </summary>
		public Enum readEnum(ByteBuffer buf, Type enumType)
		{
			return (Enum) Enum.ToObject(enumType, buf.get());
		}

		/// <summary>
		/// CreateInstance with nonPublic set to true can build types that have only a private
		/// parameterless constructor, such as PlayerId, before readMe fills in their fields.
		/// </summary>
		public T readPacketData<T>(ByteBuffer buf) where T : IPacketData
		{
			T packetData = (T) Activator.CreateInstance(typeof(T), true);
			packetData.readMe(this, buf);
			return packetData;
		}

		public void writePacketData(ByteBuffer buf, IPacketData packetData)
		{
			packetData.writeMe(this, buf);
		}
	}
}
