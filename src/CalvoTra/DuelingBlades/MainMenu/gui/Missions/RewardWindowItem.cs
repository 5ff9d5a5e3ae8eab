/*
 * Draws one reward as a 75×30 label that combines the reward amount as text with its icon, and
 * never reports a click.
 */
using CalvoTra.DuelingBlades.Missions.Rewards;
using CalvoTra.UnityCommons.Util.Window;
using UnityEngine;

namespace CalvoTra.DuelingBlades.MainMenu.gui.Missions
{
    public class RewardWindowItem : WindowItem
    {
        private static readonly float WIDTH = 75;
        private static readonly float HEIGHT = 30;
        
        private readonly Texture2D rewardIcon;
        private readonly Reward reward;

        public RewardWindowItem(Reward reward, Texture2D rewardIcon)
        {
            this.reward = reward;
            this.rewardIcon = rewardIcon;
        }

        public float Width
        {
            get { return WIDTH; }
        }

        public float Height
        {
            get { return HEIGHT; }
        }

        public bool Draw(float x, float y)
        {
            // A single GUIContent carries both the amount text and the icon texture, so they are
            // laid out together in custom style 13.
            GUI.Label(new Rect(x, y, WIDTH, HEIGHT), new GUIContent(reward.Amount.ToString(), rewardIcon), GUI.skin.customStyles[13]);
            return false;
        }
    }
}
