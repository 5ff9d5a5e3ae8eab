/*
 * Client request packet with an empty body, used to report a quest card tap. Its template has no
 * fields.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;
namespace CalvoTra.DuelingBlades.Quest.CM
{
    public class CM_QUEST_TAPPED : ClientPacketImpl<CM_QUEST_TAPPED_TEMPLATE>
    {
        public CM_QUEST_TAPPED(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_QUEST_TAPPED_TEMPLATE packetTemplate)
			: base(packetId, writeBuffer, protocol, packetTemplate)
        {
        }

        /// <summary>
        /// Writes no fields; the request carries only what the base class writes.
        /// </summary>
        protected override void writeMe(CM_QUEST_TAPPED_TEMPLATE packetTemplate)
        {
        }
    }

    public class CM_QUEST_TAPPED_TEMPLATE : IClientPacketTemplate
    {
        public CM_QUEST_TAPPED_TEMPLATE()
        {
        }
    }
}
