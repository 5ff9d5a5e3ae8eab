/*
 * Client packet asking to buy a shop offer. The template carries the offer id and whether to pay
 * with diamonds, and writeMe serialises both.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.Items.CM
{
    public class CM_BUY_ITEM : ClientPacketImpl<CM_BUY_ITEM_TEMPLATE>
    {
        public CM_BUY_ITEM(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_BUY_ITEM_TEMPLATE packetTemplate) : base(packetId, writeBuffer, protocol, packetTemplate)
        {
        }

        protected override void writeMe(CM_BUY_ITEM_TEMPLATE packetTemplate)
        {
            // Field order is the wire layout: the int id first, then the bool.
            writeInt(packetTemplate.BuyItemTemplateId);
            writeBool(packetTemplate.WithDiamonds);
        }
    }

    public class CM_BUY_ITEM_TEMPLATE : IClientPacketTemplate
    {
        public int BuyItemTemplateId;
        public bool WithDiamonds;

        public CM_BUY_ITEM_TEMPLATE(int buyItemTemplateId, bool withDiamonds)
        {
            this.BuyItemTemplateId = buyItemTemplateId;
            this.WithDiamonds = withDiamonds;
        }

        /// <summary>
        /// Leaves the id at 0 and WithDiamonds false until they are set.
        /// </summary>
        public CM_BUY_ITEM_TEMPLATE()
        {
        }
    }
}
