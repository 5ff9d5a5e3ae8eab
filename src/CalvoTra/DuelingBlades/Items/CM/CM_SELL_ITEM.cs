/*
 * Client packet to sell an inventory item. The template holds the item's object id and how many to
 * sell, and they are written in that order.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.Items.CM
{
    public class CM_SELL_ITEM : ClientPacketImpl<CM_SELL_ITEM_TEMPLATE>
    {
        public CM_SELL_ITEM(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_SELL_ITEM_TEMPLATE packetTemplate) : base(packetId, writeBuffer, protocol, packetTemplate)
        {
        }

        protected override void writeMe(CM_SELL_ITEM_TEMPLATE packetTemplate)
        {
            // The long id goes before the int amount; the receiver depends on this order.
            writeLong(packetTemplate.itemOid);
            writeInt(packetTemplate.amount);
        }
    }

    public class CM_SELL_ITEM_TEMPLATE : IClientPacketTemplate
    {
        public long itemOid;
        public int amount;

        public CM_SELL_ITEM_TEMPLATE(long itemOid, int amount)
        {
            this.itemOid = itemOid;
            this.amount = amount;
        }
    }
}
