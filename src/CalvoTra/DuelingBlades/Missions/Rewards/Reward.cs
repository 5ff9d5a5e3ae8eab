/*
 * Base for mission rewards: keeps a public, writable amount and leaves building the window item to
 * each subclass.
 */
using CalvoTra.DuelingBlades.MainMenu.gui.Missions;

namespace CalvoTra.DuelingBlades.Missions.Rewards {
    public abstract class Reward{
        public int Amount;

        protected Reward(int amount){
            Amount = amount;
        }

        public abstract RewardWindowItem createRewardWindowItem();
    }
}
