/*
 * Reward naming an item, a count and an appearance id, which RewardPD reads as three ints in that
 * order when bit 4 is the lowest flag bit set.
 */
using System;

namespace CalvoTra.Duelingblades.Rewards {

    public class ItemRewardPD : PlayerReward {

        public int ItemId;
        public int Count;
        public int AppearanceId;

        public ItemRewardPD(int itemId, int count, int appearanceId) {
            ItemId = itemId;
            Count = count;
            AppearanceId = appearanceId;
        }

        override public string ToString() {
            return String.Format("[ItemReward ItemId={0}, Count={1}, AppearanceId={2}]", ItemId, Count, AppearanceId);
        }
    }
}
