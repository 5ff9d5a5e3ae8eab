/*
 * Client packet for slot machine settings. Its template holds no fields and writeMe adds nothing,
 * so the body written here is empty.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.SlotMachine.CM
{

    public class CM_SLOT_MACHINE_SETTINGS : ClientPacketImpl<CM_SLOT_MACHINE_SETTINGS_TEMPLATE>
    {
        public CM_SLOT_MACHINE_SETTINGS(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_SLOT_MACHINE_SETTINGS_TEMPLATE packetTemplate)
            : base(packetId, writeBuffer, protocol, packetTemplate)
        {
        }

        protected override void writeMe(CM_SLOT_MACHINE_SETTINGS_TEMPLATE packetTemplate)
        {
        }
    }


    public class CM_SLOT_MACHINE_SETTINGS_TEMPLATE : IClientPacketTemplate
    {
        public CM_SLOT_MACHINE_SETTINGS_TEMPLATE()
        {
        }
    }
}
