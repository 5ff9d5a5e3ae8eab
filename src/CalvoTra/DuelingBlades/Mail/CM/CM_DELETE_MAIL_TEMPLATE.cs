/*
 * Carries the id of the mail to delete, which CM_DELETE_MAIL writes.
 */
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.Mail.CM
{
    public class CM_DELETE_MAIL_TEMPLATE : IClientPacketTemplate
    {
        public long MailId;

        public CM_DELETE_MAIL_TEMPLATE(long mailId)
        {
            MailId = mailId;
        }
    }
}
