/*
 * Reward holding a number of slot machine spins, created by RewardPD when bit 5 is the lowest flag
 * bit set.
 */
using System;

namespace CalvoTra.Duelingblades.Rewards {

    public class SlotMachineSpinRewardPD : PlayerReward {

        public int Spins;

        public SlotMachineSpinRewardPD(int spins) {
            Spins = spins;
        }

        override public string ToString() {
            return String.Format("[SlotMachineSpinReward Spins={0}]", Spins);
        }
    }
}
