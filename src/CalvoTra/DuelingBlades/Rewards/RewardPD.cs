/*
 * Decodes a reward from an incoming packet. readMe reads a flag byte, then tests the flag bits
 * from lowest to highest and reads the int fields of the first type that matches. A byte with
 * several bits set yields only the lowest one's reward, and one with none of the six bits leaves
 * Reward null. Writing is not supported, and the Is…Reward checks test single bits of the stored
 * flag, so they mean something only after readMe.
 */
using System;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.Duelingblades.Rewards {

    public class RewardPD : IPacketData {

        /// <summary>
        /// Six single-bit masks, bits 0 to 5; bits 6 and 7 map to no reward.
        /// </summary>
        private static readonly byte AP_REWARD_FLAG = 1<<0;
	    private static readonly byte DIAMOND_REWARD_FLAG = 1<<1;
	    private static readonly byte EXP_REWARD_FLAG = 1<<2;
	    private static readonly byte GOLD_REWARD_FLAG = 1<<3;
	    private static readonly byte ITEM_REWARD_FLAG = 1<<4;
	    private static readonly byte SLOT_MACHINE_SPIN_REWARD_FLAG = 1<<5;

        private byte flag;
        public PlayerReward Reward;

        public void writeMe(IProtocol protocol, ByteBuffer writeBuffer) {
            throw new NotSupportedException();
        }

        public void readMe(IProtocol protocol, ByteBuffer readBuffer) {
            flag = protocol.readByte(readBuffer);

			if (IsApReward()) {
                Reward = new ApRewardPD(protocol.readInt(readBuffer));
            } else if (IsDiamondReward()) {
                Reward = new DiamondsRewardPD(protocol.readInt(readBuffer));
            } else if (IsExpReward()) {
                Reward = new ExpRewardPD(protocol.readInt(readBuffer));
            } else if (IsGoldReward()) {
                Reward = new GoldRewardPD(protocol.readInt(readBuffer));
            } else if (IsItemReward()) {
                // C# evaluates arguments left to right, so the ints are read as item id, count,
                // appearance id.
                Reward = new ItemRewardPD(protocol.readInt(readBuffer), protocol.readInt(readBuffer), protocol.readInt(readBuffer));
            } else if (IsSlotMachineSpinReward()) {
                Reward = new SlotMachineSpinRewardPD(protocol.readInt(readBuffer));
            }
        }

        public bool IsApReward() {
            return (flag & AP_REWARD_FLAG) == AP_REWARD_FLAG;
        }

        public bool IsDiamondReward() {
            return (flag & DIAMOND_REWARD_FLAG) == DIAMOND_REWARD_FLAG;
        }

        public bool IsExpReward() {
            return (flag & EXP_REWARD_FLAG) == EXP_REWARD_FLAG;
        }

        public bool IsGoldReward() {
            return (flag & GOLD_REWARD_FLAG) == GOLD_REWARD_FLAG;
        }

        public bool IsItemReward() {
            return (flag & ITEM_REWARD_FLAG) == ITEM_REWARD_FLAG;
        }

        public bool IsSlotMachineSpinReward() {
            return (flag & SLOT_MACHINE_SPIN_REWARD_FLAG) == SLOT_MACHINE_SPIN_REWARD_FLAG;
        }
    }
}
