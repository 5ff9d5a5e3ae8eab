/*
 * Defines a ping packet that has no payload, so decoding it consumes nothing from the buffer.
 */
using Ionic.Zlib;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.UnityCommons.Network.Buffer;
namespace CalvoTra.Duelingblades.Network.ServerPackets
{
    public class SM_PING : ServerPacketImpl 
    {
        public SM_PING(IConnection connection, DuelingBlades.Network.IProtocol protocol, ByteBuffer readBuffer): base(connection, protocol, readBuffer) {}
        /// <summary>
        /// The body is empty because the packet type alone carries its meaning.
        /// </summary>
        public override void readPacket()
        {
            
        }
    }
}
