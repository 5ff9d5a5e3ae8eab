/*
 * Decodes a server packet whose payload is a single string, which readPacket stores in Message.
 */
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.DuelingBlades.Network;

namespace CalvoTra.DuelingBlades.Admin.SM
{
    public class SM_ADMIN_CONSOLE_MSG : ServerPacketImpl
    {
        public string Message;

        public SM_ADMIN_CONSOLE_MSG(IConnection connection, IProtocol protocol, ByteBuffer readBuffer) : base(connection, protocol, readBuffer) { }

        public override void readPacket()
        {
            // Only one string is read here; any bytes after it are left unread by this method.
            Message = readString();
        }
    }
}
