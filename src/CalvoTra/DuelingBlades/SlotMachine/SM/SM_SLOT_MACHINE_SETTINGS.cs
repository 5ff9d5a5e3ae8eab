/*
 * Decodes a server message that carries a single slot machine settings record, which
 * readPacketData reads and the Settings field exposes.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.DuelingBlades.SlotMachine.SM
{
    public class SM_SLOT_MACHINE_SETTINGS : ServerPacketImpl
    {
        public SlotMachineSettings Settings;

        public SM_SLOT_MACHINE_SETTINGS(IConnection connection, IProtocol protocol, ByteBuffer readBuffer) : base(connection, protocol, readBuffer)
        {
        }

        /// <summary>
        /// No count or prefix comes first, so the settings record is the only thing this packet
        /// reads.
        /// </summary>
        public override void readPacket()
        {
            this.Settings = readPacketData<SlotMachineSettings>();
        }
    }
}
