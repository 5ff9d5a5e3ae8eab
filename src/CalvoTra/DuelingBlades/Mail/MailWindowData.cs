/*
 * Holds what one mail row shows: reward icon, reward text, amount, and whether a gift can be sent
 * back. The fields are set once in the constructor and can only be read inside the assembly.
 */
using CalvoTra.DuelingBlades.Mail;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Mail
{
    public class MailWindowData
    {
        internal readonly string rewardText;
        internal readonly int amount;
        internal readonly bool canGiftBack;
        internal readonly Texture2D rewardIcon;

        public MailWindowData(Texture2D rewardIcon, string rewardText, int amount, bool canGiftBack)
        {
            this.rewardIcon = rewardIcon;
            this.rewardText = rewardText;
            this.amount = amount;
            this.canGiftBack = canGiftBack;
        }
    }
}
