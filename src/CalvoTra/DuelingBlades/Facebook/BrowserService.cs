/*
 * Web-player platform service that turns game events into calls on the hosting page. Kongregate
 * events become JavaScript strings run with Application.ExternalEval, and Facebook events become
 * named page functions invoked through CallWebPlayer. Friendster purchases take two steps: BuyItem
 * asks the game server to start the purchase, and the server's reply reaches
 * InitiateFriendsterPurchase, which redirects the page. Facebook feed posts call GenerateFeedId,
 * which records the last feed id and type in the base class so FacebookContainer.OnFeedPosted can
 * report them to the server once the page confirms the post.
 */
using System;
using UnityEngine;
using CalvoTra.DuelingBlades.Facebook.OpenGraph;
using CalvoTra.DuelingBlades.Config;

namespace CalvoTra.DuelingBlades.Facebook
{
    public class BrowserService : PlatformService
    {
        public BrowserService()
        {
        }

        // BuyItem ------------------------------
        public override void BuyItem(string fbItemIdentifier)
        {
            // Each platform has its own purchase path; platforms with no case only get an error
            // log, and the purchase does not start.
            switch (platformType)
            {
                case PlatformType.KONGREGATE:
                    // The item id is escaped before being placed between single quotes in the
                    // script. On success the page sends OnKongregatePurchase to the Unity object
                    // named FacebookConnector, which matches the handler name in
                    // FacebookContainer.
                    Application.ExternalEval("kongregate.mtx.purchaseItems(['" + EscapeJsString(fbItemIdentifier) + "'],function(result){ if(result.success){kongregateUnitySupport.getUnityObject().SendMessage('FacebookConnector', 'OnKongregatePurchase',''); }} );");
                    break;
                case PlatformType.FACEBOOK:
                    this.CallWebPlayer("PlaceOrder", fbItemIdentifier);
                    break;
                case PlatformType.FRIENDSTER:
                    // The flag stays set until InitiateFriendsterPurchase clears it when the
                    // server replies, so further BuyItem calls in between are dropped.
                    if (!this.friendsterPurchaseInSession) // Friendster prevents multiple purchases in a session
                    {
                        this.friendsterPurchaseInSession = true;
                        this.serverConnectionService.StartFriendsterPurchase(fbItemIdentifier);
                    }
                    break;
                default:
                    Debug.LogError("BUy item for platform "+platformType+" unsupported!");
                    break;
            }
        }

        // Post feed ------------------------------
        public override void ShowNeedApFeed()
        {
            if (platformType == PlatformType.KONGREGATE)
            {
                KongregateShout("Uh-Oh, " + UserName + " used up all his energy. Help him get back into battle by giving him 1 extra AP.");
                return;
            }

            if (platformType == PlatformType.FACEBOOK)
            {
                // The page function receives one colon-joined string, for example
                // "Ann:42_<ticks>", holding the user name and a freshly generated feed id.
                this.CallWebPlayer("WallPostNeedAp", (UserName + ":" + this.GenerateFeedId(WallPostType.AP)));
                return;
            }
        }

        public override void ShowVictoryFeed()
        {
            if (platformType == PlatformType.FACEBOOK)
            {
                this.CallWebPlayer("WallPostVictory", (UserName + ":" + this.GenerateFeedId(WallPostType.EXP)));
                return;
            }
        }

        public override void ShowPerfectVictoryFeed()
        {
            if (platformType == PlatformType.FACEBOOK)
            {
                this.CallWebPlayer("WallPostPerfectVictory", (UserName + ":" + this.GenerateFeedId(WallPostType.EXP)));
                return;
            }
        }

        public override void ShowEpicVictoryFeed()
        {
            if (platformType == PlatformType.FACEBOOK)
            {
                this.CallWebPlayer("WallPostEpicVictory", (UserName + ":" + this.GenerateFeedId(WallPostType.EXP)));
                return;
            }
        }

        public override void ShowNewMissionFeed(string missionName)
        {
            if (platformType == PlatformType.KONGREGATE)
            {
                KongregateShout(UserName + " just started " + missionName + " mission with awesome rewards!");
                return;
            }

            // Unlike the other Facebook posts, the mission start passes the mission name instead
            // of a feed id, so LastFeedId keeps its previous value.
            if (platformType == PlatformType.FACEBOOK)
            {
                this.CallWebPlayer("WallPostNewMission", (UserName + ":" + missionName));
                return;
            }
        }

        public override void ShowMissionCompletedFeed(string missionName)
        {
            if (platformType == PlatformType.KONGREGATE)
            {
                KongregateShout(UserName + " just completed " + missionName + " mission.");
                return;
            }
            
            if (platformType == PlatformType.FACEBOOK)
            {
                // Three fields are joined by colons: name, feed id, mission name. A colon inside
                // the name or mission name would therefore shift the fields the page sees.
                this.CallWebPlayer("WallPostMissionCompleted", (UserName + ":" + this.GenerateFeedId(WallPostType.EXP) + ":" + missionName));
                return;
            }
        }

        public override void ShowLeveledUpFeed(string level)
        {
            if (platformType == PlatformType.KONGREGATE)
            {
                KongregateShout(UserName + " just reached another level. Level " + level + "!");
                return;
            }

            if (platformType == PlatformType.FACEBOOK)
            {
                this.CallWebPlayer("WallPostLeveledUp", (UserName + ":" + this.GenerateFeedId(WallPostType.EXP) + ":" + level));
                return;
            }
        }

        public override void ShowPlayerInviteDialog()
        {
            if (platformType == PlatformType.KONGREGATE)
            {
                // UserId is escaped and sent as the kv_inviter parameter, so an accepted
                // invitation can carry the inviting user's id back.
                Application.ExternalEval("kongregate.services.showInvitationBox({content: 'Join my rank of allies in Dueling Blades!',filter: 'not_played',kv_params: { kv_inviter: '" + EscapeJsString(this.UserId) + "' }});");
                return;
            }

            if (platformType == PlatformType.FACEBOOK)
            {
                this.CallWebPlayer("InviteFriends", string.Empty);
                return;
            }
        }

        public override void PostOpenGraphAction(FbOpenGraphAction openGraphAction)
        {
            // Open Graph actions are not posted from the browser; the Facebook branch is empty.
            if (platformType == PlatformType.FACEBOOK)
            {
            }
        }
        
        // Private methods ------------------------------
        private void KongregateShout(string message)
        {
            // The message is escaped because it is embedded in a single-quoted JavaScript literal.
            Application.ExternalEval("kongregate.services.showShoutBox('" + EscapeJsString(message) + "')");
        }

        /// <summary>
        /// Makes a string fit inside a single-quoted JavaScript literal. Null becomes an empty
        /// string.
        /// </summary>
        private static string EscapeJsString(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            // Backslashes are doubled first so the backslashes added by the later replacements are
            // not doubled again. For example, it's becomes it\'s, and a line break becomes the two
            // characters \n.
            return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private void CallWebPlayer(string functionName, string param)
        {
            // Outside the OSX and Windows web player runtimes the call is silently skipped, so
            // nothing reaches the page in the editor or standalone builds.
            if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
            {
                Application.ExternalCall(functionName, param);
            }
        }

        /// <summary>
        /// Called by SM_FRIENDSTER_PURCHASE_INFO_REQUEST with the token and signature from the
        /// server's reply.
        /// </summary>
        public void InitiateFriendsterPurchase(string requestToken, string signature)
        {
            // Clearing the flag here allows another BuyItem once this purchase has been handed to
            // the page.
            this.friendsterPurchaseInSession = false;

            string friendsterPurchaseUrl = GameConfig.GetStringParam("FRIENDSTER_PURCHASE_URL");
            // SandboxMode picks the endpoint name appended to the configured base URL, for example
            // base + "sandbox_authenticate" + "?api_key=...".
            friendsterPurchaseUrl += PlatformService.SandboxMode ? "sandbox_authenticate" : "authenticate";
            friendsterPurchaseUrl += "?api_key=" + GameConfig.GetStringParam("FRIENDSTER_APP_ID");
            // The return URL goes inside a query parameter, so it is URL-escaped.
            friendsterPurchaseUrl += "&return_url=" + WWW.EscapeURL(GameConfig.GetStringParam("FRIENDSTER_PURCHASE_REDIRECT_URL"));
            friendsterPurchaseUrl += "&request_token=" + requestToken;
            friendsterPurchaseUrl += "&sig=" + signature;

            Debug.Log("Redirecting user to new page: " + friendsterPurchaseUrl);
            // The page function initFriendsterPurchase receives the full URL. Like every
            // CallWebPlayer call, it does nothing outside the web player.
            this.CallWebPlayer("initFriendsterPurchase", friendsterPurchaseUrl);
        }
    }
}
