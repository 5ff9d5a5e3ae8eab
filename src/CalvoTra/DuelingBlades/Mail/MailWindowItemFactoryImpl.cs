/*
 * Turns the active player's mail into inbox rows. Each mail of a known type gets one row, with
 * display data and an action handler chosen by its type. The injected fields must be set and Init
 * called before CreateMailWindowItems, because the icons used in the display data are loaded
 * there. Each sender picture starts as the unknown image and is handed to ImageDownloader inside a
 * wrapper only when the sender is found among the allies. All rows share the MailWindowDrawInfo
 * passed in.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Friends;
using CalvoTra.DuelingBlades.Mail.ActionHandlers;
using CalvoTra.DuelingBlades.Mail.PacketData;
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.UnityCommons.Util.Window;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Mail
{
    /// <summary>
    /// Builds inbox rows from the active player's mail; Init must run before use so the icons are
    /// loaded.
    /// </summary>
    public class MailWindowItemFactoryImpl : MailWindowItemFactory
    {
        //Injected
        public CharactersDataContainer charactersDataContainer;
        public IServerConnectionService serverConnectionService;
        public PopupService popupService;
        public FriendsManager friendsManager;
        public ImageDownloader imageDownloader;

        private Texture2D coinsIcon;
        private Texture2D apIcon;
        private Texture2D unknownImage;

        public MailWindowItemFactoryImpl()
        {
            
        }

        public void Init()
        {
            // Resources.Load returns null when no asset exists at the path, so a missing texture
            // leaves the field null rather than throwing.
            coinsIcon = (Texture2D)Resources.Load("Textures/DynamicMenu/menu_coins", typeof (Texture2D));
            apIcon = (Texture2D)Resources.Load("Textures/DynamicMenu/menu_icon_AP", typeof (Texture2D));
            unknownImage = (Texture2D)Resources.Load("Textures/PopupWindow/icon_unknown_profile_picture", typeof (Texture2D));
        }

        public List<WindowItem> CreateMailWindowItems(MailWindowDrawInfo mailWindowDrawInfo)
        {
            List<WindowItem> mailWindowItems = new List<WindowItem>();

            // Rows follow the enumeration order of the mail collection's Values, and an empty
            // mailbox yields an empty list.
            foreach (MailData mail in charactersDataContainer.ActivePlayer.PlayerMail.Mail.Values) {
                WindowItem mailWindowItem = createMailWindowItem(mail, mailWindowDrawInfo);
                // createMailWindowItem returns null only for unhandled mail types, so those mails
                // are left out of the list.
                if (mailWindowItem != null)
                {
                    mailWindowItems.Add(mailWindowItem);
                }
            }

            return mailWindowItems;
        }

        private WindowItem createMailWindowItem(MailData mail, MailWindowDrawInfo mailWindowDrawInfo)
        {
            // The active player is given to each handler so that a successful delete removes the
            // mail from this player's local mail.
            GamePlayer player = charactersDataContainer.ActivePlayer;

            // Shows the unknown profile picture until a download replaces the wrapped texture.
            Texture2DWrapper friendPicture = new Texture2DWrapper
            {
                Texture = unknownImage
            };

            
            // The lookup uses the sender's id and returns null when the sender is not an ally. In
            // that case the placeholder picture stays, and AP mail is not offered for sending
            // back.
            var playerFriend = friendsManager.GetAllyByOid(mail.SenderPlayerId);

            if (playerFriend != null)
            {
                // The wrapper is passed rather than the texture, so the downloader can replace the
                // Texture the row reads while drawing.
                imageDownloader.DownloadImage(playerFriend.FriendInfo.PictureURL, friendPicture);
            }

            MailWindowData mailWindowData = null;
            MailActionHandler mailActionHandler = null;

            switch (mail.Type)
            {
                case MailType.AP:
                    // AP mail can be sent back only when the sender is a known ally who can still
                    // receive AP.
                    mailWindowData = createGiftApInfo(mail, playerFriend != null && playerFriend.CanGiveAP());
                    mailActionHandler = new GiftApMailActionHandler(mail, player, serverConnectionService, popupService);
                    break;
                case MailType.GOLD:
                    mailWindowData = createGoldInfo(mail);
                    mailActionHandler = new GiftGoldMailActionHandler(mail, player, serverConnectionService, popupService);
                    break;
                default:
                    // Unknown types have no display data or handler, so no row is created for them.
                    Debug.LogError("UNHANDLED MAIL TYPE FOR DISPLAY: " + mail.Type);
                    return null;
            }

            // The same draw info object is passed to every row, which is why all rows share one
            // size and layout.
            return new MailWindowItem(mailWindowDrawInfo, friendPicture, mailWindowData, mailActionHandler);
        }

        private MailWindowData createGiftApInfo(MailData mail, bool canGiftApBack)
        {
            // mail.Param becomes the displayed amount: a Param of 5 shows "x 5" beside the AP
            // icon.
            return new MailWindowData(apIcon, "has sent you", mail.Param, canGiftApBack);
        }

        private MailWindowData createGoldInfo(MailData mail)
        {
            // Gold gifts are never offered for sending back.
            return new MailWindowData(coinsIcon, "has sent you", mail.Param, false);
        }
    }
}
