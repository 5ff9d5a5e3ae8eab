/*
 * Client packet asking the server for the player's mail.
 */
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;
using CalvoTra.DuelingBlades.Network;

namespace CalvoTra.DuelingBlades.Mail.CM
{
    public class CM_REQUEST_MAIL : ClientPacketImpl<CM_REQUEST_MAIL_TEMPLATE>
    {
        public CM_REQUEST_MAIL(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_REQUEST_MAIL_TEMPLATE packetTemplate) : base(packetId, writeBuffer, protocol, packetTemplate)
        {
        }

        /// <summary>
        /// Writes nothing, so the packet carries only what the base class sends for its packet id.
        /// </summary>
        protected override void writeMe(CM_REQUEST_MAIL_TEMPLATE packetTemplate)
        {
            //No Params
        }
    }
}
