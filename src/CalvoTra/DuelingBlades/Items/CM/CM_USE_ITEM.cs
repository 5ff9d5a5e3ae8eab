/*
 * Client packet to use one inventory item, identified by the long object id in its template, which
 * is the only field writeMe writes.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.Items.CM
{
    public class CM_USE_ITEM : ClientPacketImpl<CM_USE_ITEM_TEMPLATE>
    {
        public CM_USE_ITEM(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_USE_ITEM_TEMPLATE packetTemplate) : base(packetId, writeBuffer, protocol, packetTemplate)
        {
        }

        protected override void writeMe(CM_USE_ITEM_TEMPLATE packetTemplate)
        {
            writeLong(packetTemplate.itemOid);
        }
    }

    public class CM_USE_ITEM_TEMPLATE : IClientPacketTemplate
    {
        public long itemOid;

        public CM_USE_ITEM_TEMPLATE(long itemOid)
        {
            this.itemOid = itemOid;
        }
    }
}
