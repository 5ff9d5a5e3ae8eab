/*
 * Reward holding a diamond count, created by RewardPD when bit 1 is the lowest bit set in its flag
 * byte.
 */
using System;

namespace CalvoTra.Duelingblades.Rewards {

    public class DiamondsRewardPD : PlayerReward {
        
        public int Diamonds;

        public DiamondsRewardPD(int diamonds) {
            Diamonds = diamonds;
        }

        override public string ToString() {
            return String.Format("[DiamondsReward Diamonds={0}]", Diamonds);
        }
    }
}
