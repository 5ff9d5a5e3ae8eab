/*
 * Layout rectangles and line texture for drawing one mail item. It is serializable, so the values
 * can be set in the Unity inspector.
 */
using UnityEngine;

namespace CalvoTra.DuelingBlades.Mail
{
    [System.Serializable]
    public class MailWindowDrawInfo
    {
        public Vector2 WindowItemDimensions;
        public Rect FriendImage;
        public Rect Text;
        public Rect RewardImage;
        public Rect RewardAmount;
        public Rect ActionButtonInfo;
        public Rect LineInfo;
        public Texture2D LineTexture;
    }
}
