/*
 * Client packet requesting the item list. Its template holds no data and writeMe writes nothing,
 * so the packet carries no fields beyond what the base class adds.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.Items.CM
{
    public class CM_REQUEST_ITEMS : ClientPacketImpl<CM_REQUEST_ITEMS_TEMPLATE>
    {
        public CM_REQUEST_ITEMS(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_REQUEST_ITEMS_TEMPLATE packetTemplate) : base(packetId, writeBuffer, protocol, packetTemplate)
        {
        }

        protected override void writeMe(CM_REQUEST_ITEMS_TEMPLATE packetTemplate)
        {
        }
    }

    public class CM_REQUEST_ITEMS_TEMPLATE : IClientPacketTemplate
    {
        public CM_REQUEST_ITEMS_TEMPLATE()
        {
        }
    }
}
