/*
 * Draws the mailbox popup: a full-screen dim texture, a frame, a title, a divider line, a close
 * button and a paged list of mail items. Each call rebuilds the items from the factory, so the
 * list follows the player's current mail. Closing the popup clears the mailbox flag on
 * MainMenuBottomGUI and marks the mail as read.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Mail;
using CalvoTra.DuelingBlades.Mail.PacketData;
using CalvoTra.UnityCommons.Util;
using CalvoTra.UnityCommons.Util.Window;
using UnityEngine;


public class MailBoxGUI : MonoBehaviour
{
    /// <summary>
    /// Serializable so the popup layout can be edited in the inspector.
    /// </summary>
    [System.Serializable]
    public class InboxInfo
    {
        public Rect PopupWindowInfo;
        public Rect TitleInfo;
        public Rect WindowInfo;
        public GuiInfo LeftButtonInfo;
        public GuiInfo RightButtonInfo;
        public GuiInfo PageNumberInfo;
        public float Padding;
        public Rect TopLineInfo;
        public Rect CloseButtonInfo;
    }

    public GUISkin guiSkin;
    public MailWindowDrawInfo mailWindowDrawInfo;
    public InboxInfo InboxWindowInfo;
    public string MailBoxTitle;

    private PageWindow pageWindow;
    private MailWindowItemFactory mailWindowItemFactory = DuelingBladesInjector.MailWindowItemFactory;
    private CharactersDataContainer charactersDataContainer = DuelingBladesInjector.CharactersDataContainer;

    public WindowFrameGUI BaseFrameGUI;
  public Texture2D DimTexture;

    private PageWindow createMailWindowItems()
    {
        var items = mailWindowItemFactory.CreateMailWindowItems(mailWindowDrawInfo);
        // Builds the paged window from the inbox layout, with a grid of (1, 4) and the configured
        // padding.
        return new PageWindow(items, new Vector2(1, 4), InboxWindowInfo.WindowInfo,
            InboxWindowInfo.LeftButtonInfo,
            InboxWindowInfo.RightButtonInfo,
            InboxWindowInfo.PageNumberInfo, InboxWindowInfo.Padding);
    }

    public bool DrawMailboxGUI()
    {
        GUI.skin = guiSkin;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), DimTexture);

        // The first call creates the PageWindow. Later calls reuse it and only replace its items.
        if (pageWindow == null)
        {
            pageWindow = createMailWindowItems();
        }
        else
        {
            pageWindow.SetItems(mailWindowItemFactory.CreateMailWindowItems(mailWindowDrawInfo));
        }

        BaseFrameGUI.Draw(InboxWindowInfo.PopupWindowInfo);
        GUI.Label(InboxWindowInfo.TitleInfo, MailBoxTitle, "title");
        GUI.DrawTexture(InboxWindowInfo.TopLineInfo, mailWindowDrawInfo.LineTexture);

        if (GUI.Button(InboxWindowInfo.CloseButtonInfo, string.Empty, "close-button"))
        {
            // Needs a MainMenuBottomGUI on the same GameObject.
            GetComponent<MainMenuBottomGUI>().mailBoxActive = false;
            charactersDataContainer.ActivePlayer.PlayerMail.MarkMailRead();
        }

        // Still drawn in the frame where the close button was clicked.
        pageWindow.Draw();

        // Always returns false, so the result tells the caller nothing about the close button.
        return false;
    }
}
