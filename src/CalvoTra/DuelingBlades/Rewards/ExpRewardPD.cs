/*
 * Reward holding an Exp amount, created by RewardPD when bit 2 is the lowest flag bit set.
 */
using System;

namespace CalvoTra.Duelingblades.Rewards {

    public class ExpRewardPD : PlayerReward {

        public int Exp;

        public ExpRewardPD(int exp) {
            Exp = exp;
        }

        override public string ToString() {
            return String.Format("[ExpReward Exp={0}]", Exp);
        }
    }
}
