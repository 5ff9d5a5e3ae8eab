/*
 * Handles the server's notice of one new mail by adding it to the active player's PlayerMail. It
 * relies on PlayerMail already being assigned, as SM_MAIL_REQUEST does when the full list loads.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Notifications;
using CalvoTra.Duelingblades.Mail.SM;
using CalvoTra.UnityCommons.Network.Server;
using UnityEngine;

namespace CalvoTra.Duelingblades.Skills.SM
{
    public class SM_NEW_MAIL_REQUEST : ServerRequestImpl<SM_NEW_MAIL>
    {
        private readonly string UNREAD_MAIL_KEY = "unread_mail_key";

        private readonly CharactersDataContainer characterDataContainer = DuelingBladesInjector.CharactersDataContainer;
        private readonly NotificationService notificationService = DuelingBladesInjector.NotificationService;

        protected override void run(SM_NEW_MAIL serverPacket)
        {
            characterDataContainer.ActivePlayer.PlayerMail.AddMail(serverPacket.NewMail);
        }
    }
}
