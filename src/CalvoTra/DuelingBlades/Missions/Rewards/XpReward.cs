/*
 * Experience reward whose amount is held by the base Reward; each createRewardWindowItem call
 * loads the menu_icon_xp texture from Resources and pairs it with this reward.
 */
using CalvoTra.DuelingBlades.MainMenu.gui.Missions;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Missions.Rewards {
    public class XpReward : Reward {
        private static readonly string XP_REWARD_ICON_LOC = "Textures/DynamicMenu/menu_icon_xp";

        public XpReward(int amount) : base(amount){
        }

        public override RewardWindowItem createRewardWindowItem() {
            return new RewardWindowItem(this, 
                    (Texture2D)Resources.Load(XP_REWARD_ICON_LOC, typeof(Texture2D)));
        }
    }
}
