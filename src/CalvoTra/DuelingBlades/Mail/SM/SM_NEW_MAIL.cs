/*
 * Decodes a server packet that carries a single MailData record, exposed as NewMail once
 * readPacket has run.
 */
using CalvoTra.DuelingBlades.Mail.PacketData;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.Duelingblades.Mail.SM
{
    public class SM_NEW_MAIL : ServerPacketImpl
    {
        public MailData NewMail;

        public SM_NEW_MAIL(IConnection connection, IProtocol protocol, ByteBuffer readBuffer) : base(connection, protocol, readBuffer)
        {
        }

        public override void readPacket()
        {
            // There is no leading count as in SM_MAIL, so the packet body is exactly one record.
            NewMail = readPacketData<MailData>();
        }
    }
}
