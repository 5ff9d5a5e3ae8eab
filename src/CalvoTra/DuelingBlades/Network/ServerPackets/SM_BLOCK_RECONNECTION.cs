/*
 * Defines a server packet type whose readPacket consumes no fields, so its meaning comes from its
 * type and from also implementing ServerPacketForceHandleAfterDC.
 */
using Ionic.Zlib;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.UnityCommons.Network.Buffer;
namespace CalvoTra.Duelingblades.Network.ServerPackets
{
    public class SM_BLOCK_RECONNECTION : ServerPacketImpl, ServerPacketForceHandleAfterDC 
    {
        public SM_BLOCK_RECONNECTION(IConnection connection, DuelingBlades.Network.IProtocol protocol, ByteBuffer readBuffer): base(connection, protocol, readBuffer) {}
        /// <summary>
        /// Nothing follows the header, so the read buffer is left as it arrived.
        /// </summary>
        public override void readPacket()
        {
            
        }
    }
}
