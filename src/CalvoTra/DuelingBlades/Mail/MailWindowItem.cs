/*
 * Draws one mail row with Unity's immediate-mode GUI each time Draw is called, and a click on the
 * action button hands off to the MailActionHandler. That handler deletes the mail on the server
 * first and runs its type-specific step only after that succeeds. Width and height come from the
 * MailWindowDrawInfo, so every row built from the same draw info has the same size.
 */
using CalvoTra.DuelingBlades.Friends;
using CalvoTra.DuelingBlades.Mail.ActionHandlers;
using CalvoTra.DuelingBlades.Network.ResponseService;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.UnityCommons.Util.Window;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Mail
{
    /// <summary>
    /// One inbox row: sender picture, reward and an accept button that runs the mail action
    /// handler.
    /// </summary>
    public class MailWindowItem : WindowItem
    {
        private static readonly string ACCEPT_SEND_BACK_TEXT = "Accept & Send Back";
        private static readonly string ACCEPT_TEXT = "Accept";

        private readonly MailWindowDrawInfo mailWindowDrawInfo;
        private readonly Texture2DWrapper friendPicture;
        private readonly MailActionHandler mailActionHandler;
        private readonly MailWindowData mailWindowData;
        private Texture LineTexture;

        public MailWindowItem(MailWindowDrawInfo mailWindowDrawInfo, Texture2DWrapper friendPicture,
            MailWindowData mailWindowData, MailActionHandler mailActionHandler)
        {
            this.mailWindowDrawInfo = mailWindowDrawInfo;
            this.friendPicture = friendPicture;
            this.mailWindowData = mailWindowData;
            this.mailActionHandler = mailActionHandler;
        }

        public float Width
        {
            get { return mailWindowDrawInfo.WindowItemDimensions.x; }
        }

        public float Height
        {
            get { return mailWindowDrawInfo.WindowItemDimensions.y; }
        }

        public bool Draw(float x, float y)
        {
            // Rects inside the group are relative to (x, y).
            GUI.BeginGroup(new Rect(x, y, Width, Height));
            // The wrapper's Texture is read on every draw, so a picture swapped into it after the
            // row is built shows on the next repaint.
            GUI.DrawTexture(mailWindowDrawInfo.FriendImage, friendPicture.Texture);
            GUI.Label(mailWindowDrawInfo.Text, mailWindowData.rewardText, "reward-text");
            GUI.DrawTexture(mailWindowDrawInfo.RewardImage, mailWindowData.rewardIcon);
            // The amount is shown after an "x " prefix; an amount of 5 draws "x 5".
            GUI.Label(mailWindowDrawInfo.RewardAmount, "x " + mailWindowData.amount, "reward-amount");
            // Both texts trigger the same handler; only the label differs.
            string actionButtonText = (mailWindowData.canGiftBack) ? ACCEPT_SEND_BACK_TEXT : ACCEPT_TEXT;

            // GUI.Button reports true only for the event in which the click completes, so
            // doMailAction runs once per click.
            if (GUI.Button(mailWindowDrawInfo.ActionButtonInfo, actionButtonText, "mail-action-button"))
            {
                mailActionHandler.doMailAction();
            }

            GUI.DrawTexture(mailWindowDrawInfo.LineInfo, mailWindowDrawInfo.LineTexture);
            // EndGroup must pair with the BeginGroup above, and it still runs after a click
            // because the handler call does not return early.
            GUI.EndGroup();
            // Returns false on every call, whether or not the button was clicked.
            return false;
        }
    }
}
