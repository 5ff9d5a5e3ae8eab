/*
 * Client request packet with an empty body, used for a quest shuffle request. Its template has no
 * fields.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.Quest.CM
{
    public class CM_QUEST_SHUFFLE : ClientPacketImpl<CM_QUEST_SHUFFLE_TEMPLATE>
    {
        public CM_QUEST_SHUFFLE(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_QUEST_SHUFFLE_TEMPLATE packetTemplate)
			: base(packetId, writeBuffer, protocol, packetTemplate)
        {
        }

        /// <summary>
        /// Writes no fields; the request carries only what the base class writes.
        /// </summary>
        protected override void writeMe(CM_QUEST_SHUFFLE_TEMPLATE packetTemplate)
        {
        }
    }

    public class CM_QUEST_SHUFFLE_TEMPLATE : IClientPacketTemplate
    {
        public CM_QUEST_SHUFFLE_TEMPLATE()
        {
        }
    }
}
