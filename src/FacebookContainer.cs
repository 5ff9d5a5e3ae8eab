/*
 * Unity component that receives platform callbacks by name and routes them into the shared
 * platform service and the server connection. Unity messaging can reach its private methods, as
 * the Kongregate script in BrowserService does with OnKongregatePurchase. Identity and token
 * handlers store values on the injected PlatformService, while the invite, feed and purchase
 * handlers forward to IServerConnectionService. Feed reporting relies on LastFeedId and
 * LastFeedType having been recorded by GenerateFeedId during the preceding post.
 */
using UnityEngine;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.Duelingblades.Network;

public class FacebookContainer : MonoBehaviour
{
    /// <summary>
    /// Both dependencies are read from the injector when the component is created.
    /// </summary>
    private PlatformService platformService = DuelingBladesInjector.PlatformService;
    private IServerConnectionService serverConnection = DuelingBladesInjector.IServerConnectionService;

    public FacebookContainer()
    {
    }

    private void SetPlatformType(PlatformType type)
    {
        // Writes the static platform type shared by all PlatformService instances, which every
        // service method branches on.
        PlatformService.platformType = type;
    }

    private void SetUserId(long id)
    {
        Debug.Log("User id: " + id);
        // The id is stored as text because feed ids and Kongregate invite parameters build on it
        // as a string.
        this.platformService.UserId = id.ToString();
    }

    private void SetFacebookAccessToken(string facebookAccessToken)
    {
        Debug.Log("Token received");
        // The token is stored before the camera is notified, so the ReceivedFacebookAuth handler
        // can already read it. GameObject.Find returns null when no object named "Main Camera"
        // exists, and the call then throws.
        this.platformService.facebookAccessToken = facebookAccessToken;
        GameObject.Find("Main Camera").SendMessage("ReceivedFacebookAuth");
    }

    private void OnFriendsInvited(string requestString)
    {
        Debug.LogWarning("REQUEST STRING: " + requestString);
        // The expected format is "sender:friend1,friend2". For example, "10:20,30" gives sender 10
        // and friends [20, 30]. A missing colon throws IndexOutOfRangeException, and an empty or
        // non-numeric id makes long.Parse throw.
        string[] splitString = requestString.Split(':');
        long requestSenderUserId = long.Parse(splitString[0]);
        string[] friendIdStrings = splitString[1].Split(',');
        long[] friendUserIds = new long[friendIdStrings.Length];
        for (int i = 0; i < friendIdStrings.Length; i++)
        {
            friendUserIds[i] = long.Parse(friendIdStrings[i]);
        }

        this.serverConnection.FriendsInvited(requestSenderUserId, friendUserIds);
    }

    /// <summary>
    /// The argument is ignored; the id and type come from the last GenerateFeedId call.
    /// </summary>
    private void OnFeedPosted(string unused)
    {
        string feedId = this.platformService.LastFeedId;
        // Stays null until a feed id has been generated, in which case nothing is reported.
        if (feedId != null)
        {
            this.serverConnection.FeedPosted(feedId, this.platformService.LastFeedType);
        }
    }
    private void OnKongregatePurchase(string msg)
    {
        // The message text is not read; reaching this handler is the signal that the Kongregate
        // purchase succeeded.
        serverConnection.KongregatePurchased();
    }

    private void HandleFeedId(string feedId)
    {
        // The id is passed through unchanged and sent to the server as CM_HANDLE_FEED_ID's single
        // string.
        this.serverConnection.HandleFeedId(feedId);
    }
}
