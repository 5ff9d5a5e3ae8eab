/*
 * Keeps its bytes in one array, seen from an offset so that slices can share it, and position,
 * limit and next keep 0 ≤ position ≤ limit ≤ capacity. Each get and put claims its bytes through
 * next, which checks the room left and moves the position. Multi-byte values are then put together
 * or split one byte at a time in the chosen order. A writer puts its values and calls flip, and a
 * reader then gets them up to the limit.
 */
using System;

namespace CalvoTra.UnityCommons.Network.Buffer
{
	/// <summary>
	/// A fixed-capacity byte buffer with a position and a limit, read and written in its byte
	/// order (big endian unless order is called).
	/// </summary>
	public class ByteBuffer
	{
		private readonly byte[] bytes;
		/// <summary>
		/// Where this buffer's index 0 sits in the array: 0 after allocate, and the parent's offset
		/// plus position for a slice.
		/// </summary>
		private readonly int offset;
		private readonly int capacity;
		private int pos;
		private int lim;
		private ByteOrder byteOrder = ByteOrder.BIG_ENDIAN;

		private ByteBuffer(byte[] bytes, int offset, int capacity)
		{
			this.bytes = bytes;
			this.offset = offset;
			this.capacity = capacity;
			this.lim = capacity;
		}

		public static ByteBuffer allocate(int capacity)
		{
			return new ByteBuffer(new byte[capacity], 0, capacity);
		}

		public int Position { get { return pos; } }
		public int Limit { get { return lim; } }

		public ByteBuffer position(int newPosition)
		{
			if (newPosition < 0 || newPosition > lim)
			{
				throw new ArgumentOutOfRangeException("newPosition");
			}
			pos = newPosition;
			return this;
		}

		public ByteBuffer limit(int newLimit)
		{
			if (newLimit < 0 || newLimit > capacity)
			{
				throw new ArgumentOutOfRangeException("newLimit");
			}
			lim = newLimit;
			// Keeps the position inside the new limit; for example, position 10 with a new limit
			// of 4 becomes 4.
			if (pos > lim)
			{
				pos = lim;
			}
			return this;
		}

		public ByteBuffer order(ByteOrder newOrder)
		{
			byteOrder = newOrder;
			return this;
		}

		/// <summary>
		/// Ends writing: the limit becomes the position and the position goes back to 0.
		/// </summary>
		public ByteBuffer flip()
		{
			lim = pos;
			pos = 0;
			return this;
		}

		public ByteBuffer clear()
		{
			pos = 0;
			lim = capacity;
			return this;
		}

		public int remaining()
		{
			return lim - pos;
		}

		public bool hasRemaining()
		{
			return pos < lim;
		}

		/// <summary>
		/// A new buffer over the remaining bytes, sharing their storage, with its own position and
		/// limit.
		/// </summary>
		public ByteBuffer slice()
		{
			// The slice's capacity and limit are the bytes left here, and its writes also show in
			// this buffer.
			ByteBuffer slice = new ByteBuffer(bytes, offset + pos, lim - pos);
			slice.byteOrder = byteOrder;
			return slice;
		}

		/// <summary>
		/// Moves the remaining bytes to the start; the buffer stays ready for reading them.
		/// </summary>
		public ByteBuffer compactForReading()
		{
			int count = remaining();
			// For example, with position 5 and limit 12, the 7 unread bytes move to index 0, the
			// position becomes 0 and the limit 7.
			System.Array.Copy(bytes, offset + pos, bytes, offset, count);
			pos = 0;
			lim = count;
			return this;
		}

		private int next(int count)
		{
			// Throws before the position moves, so a failed get or put leaves the buffer as it
			// was.
			if (lim - pos < count)
			{
				throw new IndexOutOfRangeException("Buffer underflow/overflow: " + count + " bytes at " + pos + " of " + lim);
			}
			int index = offset + pos;
			pos += count;
			return index;
		}

		private ulong getBits(int count)
		{
			int index = next(count);
			ulong value = 0;
			for (int i = 0; i < count; i++)
			{
				// Big endian takes the first byte as the highest: bytes 01 02 read as 0x0102 =
				// 258, and in little endian as 0x0201 = 513.
				int at = byteOrder == ByteOrder.BIG_ENDIAN ? i : count - 1 - i;
				value = (value << 8) | bytes[index + at];
			}
			return value;
		}

		private void putBits(ulong value, int count)
		{
			int index = next(count);
			for (int i = count - 1; i >= 0; i--)
			{
				// The low byte goes last in big endian and first in little endian; only the low
				// count bytes of the value are written.
				int at = byteOrder == ByteOrder.BIG_ENDIAN ? i : count - 1 - i;
				bytes[index + at] = (byte) value;
				value >>= 8;
			}
		}

		public byte get()
		{
			return bytes[next(1)];
		}

		public ByteBuffer get(byte[] destination)
		{
			System.Array.Copy(bytes, next(destination.Length), destination, 0, destination.Length);
			return this;
		}

		public short getShort()
		{
			// The cast keeps the sign, so bytes FF FF read as -1.
			return (short) getBits(2);
		}

		public int getInt()
		{
			return (int) getBits(4);
		}

		public long getLong()
		{
			return (long) getBits(8);
		}

		public float getFloat()
		{
			return BitConverter.Int32BitsToSingle(getInt());
		}

		public double getDouble()
		{
			return BitConverter.Int64BitsToDouble(getLong());
		}

		public ByteBuffer put(byte value)
		{
			bytes[next(1)] = value;
			return this;
		}

		public ByteBuffer put(byte[] source)
		{
			System.Array.Copy(source, 0, bytes, next(source.Length), source.Length);
			return this;
		}

		public ByteBuffer putShort(short value)
		{
			putBits((ulong) value, 2);
			return this;
		}

		public ByteBuffer putInt(int value)
		{
			putBits((ulong) value, 4);
			return this;
		}

		public ByteBuffer putLong(long value)
		{
			putBits((ulong) value, 8);
			return this;
		}

		public ByteBuffer putFloat(float value)
		{
			return putInt(BitConverter.SingleToInt32Bits(value));
		}

		public ByteBuffer putDouble(double value)
		{
			return putLong(BitConverter.DoubleToInt64Bits(value));
		}

		public override string ToString()
		{
			return "ByteBuffer[pos=" + pos + " lim=" + lim + " cap=" + capacity + "]";
		}
	}
}
