/*
 * Empty template for CM_REQUEST_MAIL, which has no fields.
 */
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.Mail.CM
{
    public class CM_REQUEST_MAIL_TEMPLATE : IClientPacketTemplate
    {
        //None Required
    }
}
