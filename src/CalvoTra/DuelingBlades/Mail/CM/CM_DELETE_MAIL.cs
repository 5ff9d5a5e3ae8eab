/*
 * Client packet asking the server to delete one mail.
 */
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;
using CalvoTra.DuelingBlades.Network;

namespace CalvoTra.DuelingBlades.Mail.CM
{
    public class CM_DELETE_MAIL : ClientPacketImpl<CM_DELETE_MAIL_TEMPLATE>
    {
        public CM_DELETE_MAIL(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_DELETE_MAIL_TEMPLATE packetTemplate) : base(packetId, writeBuffer, protocol, packetTemplate)
        {
        }

        protected override void writeMe(CM_DELETE_MAIL_TEMPLATE packetTemplate)
        {
            // The only body field is the mail id from the template, written as a long.
            writeLong(packetTemplate.MailId);
        }
    }
}
