using System.Collections.Generic;
using CalvoTra.DuelingBlades.Mail.PacketData;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Player
{
    /// <summary>
    /// The unread marker lives in PlayerPrefs under a per-character key, so it outlasts this
    /// object.
    /// </summary>
    public class PlayerMail
    {
        private readonly string unreadMailKey;
        public readonly Dictionary<long, MailData> Mail;

        public PlayerMail(Dictionary<long, MailData> mail, string unreadMailKey)
        {
            Mail = mail;
            this.unreadMailKey = unreadMailKey;
        }

        /// <summary>
        /// Same id replaces the stored mail and still sets the marker.
        /// </summary>
        public void AddMail(MailData mailData)
        {
            Mail[mailData.MailId] = mailData;
            // Mark this character as having unread mail
            PlayerPrefs.SetInt(unreadMailKey, 1);
        }

        public bool HasUnreadMail()
        {
            // Only key presence matters, not the stored value.
            return PlayerPrefs.HasKey(unreadMailKey);
        }

        public void MarkMailRead()
        {
            // Player has seen the mail, remove any markers for unread message
            PlayerPrefs.DeleteKey(unreadMailKey);
        }
    }
}
