/*
 * Handles the server's full mail list. It stores the list in a new PlayerMail on the active
 * player, keyed by mail id. It then sets or removes a per-player PlayerPrefs flag that marks
 * unread mail.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Mail.PacketData;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.UnityCommons.Network.Server;
using System.Collections.Generic;
using UnityEngine;

namespace CalvoTra.Duelingblades.Mail.SM
{
    public class SM_MAIL_REQUEST : ServerRequestImpl<SM_MAIL>
    {
        private readonly string UNREAD_MAIL_KEY = "unread_mail_key";
        private readonly CharactersDataContainer characterDataContainer = DuelingBladesInjector.CharactersDataContainer; 
        protected override void run(SM_MAIL serverPacket)
        {
            var mailData = new Dictionary<long, MailData>();

            foreach (MailData mailToAdd in serverPacket.MailData)
            {
                // If an id appears twice, the later entry overwrites the earlier one.
                mailData[mailToAdd.MailId] = mailToAdd;
            }

            Debug.Log("Loading mail: " + mailData.Count);

            string unreadMailKey = createUnreadMailKey();

            // Replaces any earlier PlayerMail. The unread key is passed in too, so PlayerMail can
            // use the same flag.
            characterDataContainer.ActivePlayer.PlayerMail = new PlayerMail(mailData, unreadMailKey);

            // If any mail arrived, the flag is set to 1. If the list is empty, the key is deleted.
            if (mailData.Count > 0)
            {
                PlayerPrefs.SetInt(unreadMailKey, 1);
            }
            else
            {
                PlayerPrefs.DeleteKey(unreadMailKey);
            }
        }

        private string createUnreadMailKey()
        {
            // For a player named "Hero", this gives "Hero_unread_mail_key".
            return characterDataContainer.ActivePlayer.Name + "_" + UNREAD_MAIL_KEY;
        }
    }
}
