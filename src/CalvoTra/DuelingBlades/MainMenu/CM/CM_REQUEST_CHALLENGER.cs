/*
 * Client packet asking for a challenger. It writes the challenger id as one byte, then the
 * practice flag.
 */
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;
using CalvoTra.DuelingBlades.Network;

namespace CalvoTra.DuelingBlades.MainMenu.CM
{
    public class CM_REQUEST_CHALLENGER : ClientPacketImpl<CM_REQUEST_CHALLENGER_TEMPLATE> {

        public CM_REQUEST_CHALLENGER(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_REQUEST_CHALLENGER_TEMPLATE packetTemplate) : base(packetId, writeBuffer, protocol, packetTemplate)
        {
        }

        protected override void writeMe(CM_REQUEST_CHALLENGER_TEMPLATE packetTemplate)
        {
            // The server reads these fields in this order, so the id must come before the flag.
            writeByte(packetTemplate.ChallengerId);
            writeBool(packetTemplate.Practice);
        }
    }
}
