/*
 * Decodes a server packet carrying a slot machine spin's outcome and reward; readPacket fills the
 * public Result and Reward fields from the read buffer.
 */
namespace CalvoTra.DuelingBlades.SlotMachine.SM {
    using CalvoTra.Duelingblades.Rewards;
    using CalvoTra.UnityCommons.Network;
    using CalvoTra.UnityCommons.Network.Buffer;
    using CalvoTra.UnityCommons.Network.Server;
    using UnityEngine;

    public class SM_SLOT_MACHINE_SPIN_RESULT : ServerPacketImpl {
        public SlotMachineSpinResultType Result;
        public PlayerReward Reward;

        public SM_SLOT_MACHINE_SPIN_RESULT(IConnection connection, DuelingBlades.Network.IProtocol protocol,
            ByteBuffer readBuffer) : base(connection, protocol, readBuffer) {}

        public override void readPacket() {
            // The outcome enum is read before the reward payload, so the buffer must hold them in
            // that order.
            Result = (SlotMachineSpinResultType) readEnum(typeof (SlotMachineSpinResultType));
            var packetData = this.readPacketData<RewardPD>();
            // Only the reward is kept from the decoded RewardPD.
            Reward = packetData.Reward;
        }
    }
}
