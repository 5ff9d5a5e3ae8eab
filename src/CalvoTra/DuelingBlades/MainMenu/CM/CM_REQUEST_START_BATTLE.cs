/*
 * Pairs an empty template with a ClientPacketImpl subclass whose writeMe adds nothing to the write
 * buffer, so the request carries no fields of its own; the packet id, buffer and protocol are
 * handed to the base class.
 */
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;
using CalvoTra.DuelingBlades.Network;

namespace CalvoTra.DuelingBlades.MainMenu.CM
{
    // Requests a battle to start.
    public class CM_REQUEST_START_BATTLE : ClientPacketImpl<CM_REQUEST_START_BATTLE_TEMPLATE>
    {
        public CM_REQUEST_START_BATTLE(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_REQUEST_START_BATTLE_TEMPLATE packetTemplate)
            : base(packetId, writeBuffer, protocol, packetTemplate)
        {
        }

        protected override void writeMe(CM_REQUEST_START_BATTLE_TEMPLATE packetTemplate)
        {
        }
    }
    public class CM_REQUEST_START_BATTLE_TEMPLATE : IClientPacketTemplate
    {
        public CM_REQUEST_START_BATTLE_TEMPLATE()
        {
        }
    }
}
