/*
 * Base for actions taken on a single mail. doMailAction asks the server to delete the mail. On
 * success the mail is removed from the player's local mail and the subclass hook runs. On any
 * other result an error popup is shown instead.
 */
using CalvoTra.DuelingBlades.Mail.PacketData;
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades.Network.ResponseService;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Popup_Window;

namespace CalvoTra.DuelingBlades.Mail.ActionHandlers
{
    public abstract class MailActionHandler
    {
        protected readonly MailData mail;
        private readonly IServerConnectionService serverConnectionService;
        private readonly PopupService popupService;
        protected readonly GamePlayer gamePlayer;

        protected MailActionHandler(MailData mail, GamePlayer gamePlayer, IServerConnectionService serverConnectionService, PopupService popupService)
        {
            this.mail = mail;
            this.gamePlayer = gamePlayer;
            this.serverConnectionService = serverConnectionService;
            this.popupService = popupService;
        }

        /// <summary>
        /// Deletion always comes first, so a subclass action runs only after the server confirms
        /// it.
        /// </summary>
        public void doMailAction() {
            serverConnectionService.DeleteMail(mail.MailId, onDeleteMailResponse);
        }

        private void onDeleteMailResponse(ResponseResult responseResult)
        {
            if (responseResult == ResponseResult.SUCCESS)
            {
                // Local mail is keyed by MailId. It is removed before the hook runs, so the hook
                // already sees it gone.
                gamePlayer.PlayerMail.Mail.Remove(mail.MailId);
                handleDeleteMailResponse();
            }
            else
            {
                // Any result other than SUCCESS leaves the local mail unchanged and skips
                // handleDeleteMailResponse.
                popupService.DisplayError("An server error has occured, please try again.");
            }
        }



        /// <summary>
        /// Subclass step that runs only after a confirmed deletion.
        /// </summary>
        protected abstract void handleDeleteMailResponse();
    }
}
