/*
 * Client packet for a slot machine spin. The caller fills the template with the UberSpin flag, and
 * writeMe writes that single bool as the whole body written here.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.SlotMachine.CM
{

    public class CM_SLOT_MACHINE_SPIN : ClientPacketImpl<CM_SLOT_MACHINE_SPIN_TEMPLATE>
    {
        public CM_SLOT_MACHINE_SPIN(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_SLOT_MACHINE_SPIN_TEMPLATE packetTemplate)
            : base(packetId, writeBuffer, protocol, packetTemplate)
        {
        }

        protected override void writeMe(CM_SLOT_MACHINE_SPIN_TEMPLATE packetTemplate)
        {
            writeBool(packetTemplate.UberSpin);
        }
    }

    public class CM_SLOT_MACHINE_SPIN_TEMPLATE : IClientPacketTemplate
    {
        /// <summary>
        /// Set once by the constructor and written as one bool.
        /// </summary>
        public bool UberSpin;
        
        public CM_SLOT_MACHINE_SPIN_TEMPLATE(bool uberSpin)
        {
            this.UberSpin = uberSpin;
        }
    }
}
