/*
 * Reward holding a gold amount, created by RewardPD when bit 3 is the lowest flag bit set.
 */
using System;

namespace CalvoTra.Duelingblades.Rewards {

    public class GoldRewardPD : PlayerReward {

        public int Gold;

        public GoldRewardPD(int gold) {
            Gold = gold;
        }

        override public string ToString() {
            return String.Format("[GoldReward Gold={0}]", Gold);
        }
    }
}
