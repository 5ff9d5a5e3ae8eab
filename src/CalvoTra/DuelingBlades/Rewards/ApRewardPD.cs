/*
 * Reward holding an Ap amount, created by RewardPD when bit 0 of its flag byte is set.
 */
using System;

namespace CalvoTra.Duelingblades.Rewards {

    public class ApRewardPD : PlayerReward {

        public int Ap;

        public ApRewardPD(int ap) {
            Ap = ap;
        }

        override public string ToString() {
            return String.Format("[ApReward Ap={0}]", Ap);
        }
    }
}
