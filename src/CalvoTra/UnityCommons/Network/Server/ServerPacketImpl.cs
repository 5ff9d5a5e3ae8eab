/*
 * Base for incoming packets. A subclass implements readPacket using the protected read helpers,
 * each of which reads the next value from the read buffer through the IProtocol given at
 * construction. The factory creates the packet and calls readPacket, after which the parsed fields
 * and the originating Connection are available to the request that handles it.
 */
using System;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using UnityEngine;

namespace CalvoTra.UnityCommons.Network.Server
{
    public abstract class ServerPacketImpl : IPacket, IServerPacket
    {
        private readonly IProtocol protocol;
        private readonly ByteBuffer readBuffer;
        /// <summary>
        /// The connection this packet arrived on, exposed to the code that handles the packet.
        /// </summary>
        public readonly IConnection Connection;

        protected ServerPacketImpl(IConnection connection, IProtocol protocol, ByteBuffer readBuffer)
        {
            this.Connection = connection;
            this.protocol = protocol;
            this.readBuffer = readBuffer;
        }

        public abstract void readPacket();

        /// <summary>
        /// Reinterprets the unsigned byte as signed, so 200 becomes -56.
        /// </summary>
        protected sbyte readSByte()
        {
            return (sbyte) readByte();
        }

        protected byte readByte()
        {
            return protocol.readByte(readBuffer);
        }

        protected short readShort()
        {
            return protocol.readShort(readBuffer);
        }

        protected int readInt()
        {
            return protocol.readInt(readBuffer);
        }

        protected long readLong()
        {
            return protocol.readLong(readBuffer);
        }

        protected float readFloat()
        {
            return protocol.readFloat(readBuffer);
        }

        protected double readDouble()
        {
            return protocol.readDouble(readBuffer);
        }

        protected string readString()
        {
            return protocol.readString(readBuffer);
        }

        protected byte[] readBytes(int length)
        {
            return protocol.readBytes(readBuffer, length);
        }

        protected bool readBool()
        {
            return protocol.readBool(readBuffer);
        }

        /// <summary>
        /// Returns the value typed as Enum, so the caller must cast it to the concrete enum type.
        /// </summary>
        protected Enum readEnum(Type enumType)
        {
            return protocol.readEnum(readBuffer, enumType);
        }

        /// <summary>
        /// The data type to read is chosen by T; the protocol does the actual decoding.
        /// </summary>
        protected T readPacketData<T>() where T:IPacketData
        {
            return protocol.readPacketData<T>(readBuffer);
        }

        public ByteBuffer ByteBuffer()
        {
            return readBuffer;
        }
    }
}
