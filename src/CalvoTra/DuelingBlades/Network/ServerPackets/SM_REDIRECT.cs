/*
 * Decodes a redirect packet as a length-prefixed address, a port and trailing session data, read
 * in that fixed order into public fields.
 */
using Ionic.Zlib;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.DuelingBlades.Network.PacketData;
namespace CalvoTra.Duelingblades.Network.ServerPackets
{
    public class SM_REDIRECT : ServerPacketImpl 
    {
        public byte[] IpAddress;
        public int Port;
        public RedirectSessionPacketData RedirectSession;
        public SM_REDIRECT(IConnection connection, DuelingBlades.Network.IProtocol protocol, ByteBuffer readBuffer): base(connection, protocol, readBuffer) {}
        public override void readPacket()
        {
            // The short length says how many address bytes follow; for example, a length of 4
            // makes readBytes take the next 4 bytes.
            short ipLength = readShort();
            IpAddress = readBytes(ipLength);
            // Port is read as a full int from the bytes right after the address.
            Port = readInt();
            // The session data is read last and depends on the earlier reads having consumed
            // exactly the right number of bytes.
            RedirectSession = readPacketData<RedirectSessionPacketData>();
        }
    }
}
