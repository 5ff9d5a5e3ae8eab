/*
 * Credits a gift mail's Param amount to the player's Ap when the base handler calls
 * handleDeleteMailResponse. The constructor only forwards its arguments to the base class.
 */
using CalvoTra.DuelingBlades.Mail;
using CalvoTra.DuelingBlades.Mail.PacketData;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades.Popup_Window;

namespace CalvoTra.DuelingBlades.Mail.ActionHandlers
{
    public class GiftApMailActionHandler : MailActionHandler
    {
        public GiftApMailActionHandler(MailData mail, GamePlayer gamePlayer, IServerConnectionService serverConnectionService, PopupService popupService) : base(mail, gamePlayer, serverConnectionService, popupService)
        {

        }

        protected override void handleDeleteMailResponse()
        {
            // Adds rather than assigns, so the gift stacks on the current Ap, and a negative Param
            // would lower it.
            gamePlayer.PlayerCommonData.Ap += mail.Param;
        }
    }
}
