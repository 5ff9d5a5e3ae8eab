/*
 * Credits a gift mail's Param amount to the player's Gold when the base handler calls
 * handleDeleteMailResponse. It follows the same shape as the Ap gift handler, differing only in
 * the field it updates.
 */
using CalvoTra.DuelingBlades.Mail;
using CalvoTra.DuelingBlades.Mail.PacketData;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades.Popup_Window;

namespace CalvoTra.DuelingBlades.Mail.ActionHandlers
{
    public class GiftGoldMailActionHandler : MailActionHandler
    {

        public GiftGoldMailActionHandler(MailData mail, GamePlayer gamePlayer, IServerConnectionService serverConnectionService, PopupService popupService) : base(mail, gamePlayer, serverConnectionService, popupService)
        {
        
        }

        protected override void handleDeleteMailResponse()
        {
            // Adds to the existing Gold balance rather than replacing it.
            gamePlayer.PlayerCommonData.Gold += mail.Param;
        }
    }
}
