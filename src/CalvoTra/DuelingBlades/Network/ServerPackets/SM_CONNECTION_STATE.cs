/*
 * Decodes a server packet carrying a single connection-state identifier, read in readPacket and
 * exposed as a public field.
 */
using Ionic.Zlib;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.UnityCommons.Network.Buffer;
namespace CalvoTra.Duelingblades.Network.ServerPackets
{
    public class SM_CONNECTION_STATE : ServerPacketImpl 
    {
        public byte connectionStateId;
        public SM_CONNECTION_STATE(IConnection connection, DuelingBlades.Network.IProtocol protocol, ByteBuffer readBuffer): base(connection, protocol, readBuffer) {}
        public override void readPacket()
        {
            // One byte, so the identifier is limited to 0–255; how each value is interpreted is
            // decided by code that reads this field.
            connectionStateId = readByte();
        }
    }
}
