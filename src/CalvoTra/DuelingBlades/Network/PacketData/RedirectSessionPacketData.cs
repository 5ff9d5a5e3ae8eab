/*
 * Carries a session id and a long access code over the wire. readMe must read the fields in the
 * same order that writeMe writes them, the 32-bit session id first and then the 64-bit access
 * code, or the values would be misread.
 */
using System;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Network.PacketData
{
    public class RedirectSessionPacketData : IPacketData
    {
        public Int64 AccessCode;
        public Int32 SessionId;

        public RedirectSessionPacketData()
        {
        }

        public void writeMe(IProtocol protocol, ByteBuffer writeBuffer)
        {
            protocol.writeInt(writeBuffer, SessionId);
            protocol.writeLong(writeBuffer, AccessCode);
        }

        public void readMe(IProtocol protocol, ByteBuffer readBuffer)
        {
            SessionId = protocol.readInt(readBuffer);
            AccessCode = protocol.readLong(readBuffer);
        }
    }
}
