/*
 * Base for outgoing packets. A subclass writes its body in writeMe using the protected helpers,
 * each of which forwards to the IProtocol with this packet's write buffer. The packet's layout is
 * a two-byte size field, then the packet id, then the body.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.UnityCommons.Network.Client
{
	public abstract class ClientPacketImpl<T> : IPacket, IClientPacket  where T:IClientPacketTemplate
	{
		private readonly PacketId packetId;
		private readonly T packetTemplate;
		private readonly IProtocol protocol;
		private readonly ByteBuffer writeBuffer;

		protected ClientPacketImpl(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, T packetTemplate)
		{
			this.packetId = packetId;
			this.writeBuffer = writeBuffer;
			this.protocol = protocol;
			this.packetTemplate = packetTemplate;
		}

		public ByteBuffer ByteBuffer()
		{
			return writeBuffer;
		}

		/// <summary>
		/// A placeholder 0 is written first because the length is known only after the body is
		/// written. flip comes before the second writeShort so that Limit holds the number of bytes
		/// written and the size lands at offset 0. The reader in ServerPacketHandlerImpl subtracts
		/// 2 from this value, so the size counts its own two bytes.
		/// </summary>
		public void writePacket()
		{
			writeShort(0);
			writePacketId(packetId.Id);

			writeMe(packetTemplate);

			writeBuffer.flip();
			writeShort(writeBuffer.Limit);
			writeBuffer.position(0);
		}

		protected void writePacketId(int value)
		{
			protocol.writePacketId(writeBuffer, value);
		}

		protected void writeByte(int value)
		{
			protocol.writeByte(writeBuffer, value);
		}

		protected void writeShort(int value)
		{
			protocol.writeShort(writeBuffer, value);
		}

		protected void writeInt(int value)
		{
			protocol.writeInt(writeBuffer, value);
		}

		protected void writeLong(long value)
		{
			protocol.writeLong(writeBuffer, value);
		}

		protected void writeFloat(float value)
		{
			protocol.writeFloat(writeBuffer, value);
		}

		protected void writeDouble(double value)
		{
			protocol.writeDouble(writeBuffer, value);
		}

		protected void writeString(string value)
		{
			protocol.writeString(writeBuffer, value);
		}

		protected void writeBytes(byte[] value)
		{
			protocol.writeBytes(writeBuffer, value);
		}

		protected void writeBool(bool value)
		{
			protocol.writeBool(writeBuffer, value);
		}

		protected void writePacketData(IPacketData packetData)
		{
			protocol.writePacketData(writeBuffer, packetData);
		}

		protected abstract void writeMe(T packetTemplate);
	}
}
