/*
 * Abstract base for the platform-specific services, holding the state they share and dispatching
 * feed requests. platformType and SandboxMode are static, so one setting applies to every
 * instance. The per-user fields are filled from outside: FacebookContainer sets UserId and the
 * access token, and SetIdentityInfo sets UserName. Subclasses call GenerateFeedId before posting
 * so LastFeedId and LastFeedType describe the most recent post for the later server report. The
 * credits icon is chosen by platform and loaded at most once per platform.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades.Facebook.OpenGraph;

namespace CalvoTra.DuelingBlades.Facebook
{
    public abstract class PlatformService
    {
        /// <summary>
        /// Static and public, so every service and caller sees the same platform;
        /// FacebookContainer.SetPlatformType writes it.
        /// </summary>
        public static PlatformType platformType;
        /// <summary>
        /// Static flag read by BrowserService to choose the sandbox or live Friendster endpoint.
        /// </summary>
        public static bool SandboxMode;

        public string facebookAccessToken;
        public string UserId;
        /// <summary>
        /// Written only by GenerateFeedId. It stays null until the first generated feed, which is
        /// what FacebookContainer.OnFeedPosted checks before reporting.
        /// </summary>
        public string LastFeedId;
        public WallPostType LastFeedType;
        public string UserName = string.Empty;

        /// <summary>
        /// Must be set through SetServerConnectionService before a Friendster purchase, since
        /// BrowserService.BuyItem calls it.
        /// </summary>
        protected IServerConnectionService serverConnectionService;
        /// <summary>
        /// Set by BrowserService.BuyItem and cleared by InitiateFriendsterPurchase; it limits
        /// Friendster to one pending purchase.
        /// </summary>
        protected bool friendsterPurchaseInSession = false;

        protected PlatformService()
        {
        }

        public abstract void BuyItem(string fbItemIdentifier);
        public abstract void ShowNeedApFeed();
        public abstract void ShowVictoryFeed();
        public abstract void ShowPerfectVictoryFeed();
        public abstract void ShowEpicVictoryFeed();
        public abstract void ShowNewMissionFeed(string missionName);
        public abstract void ShowMissionCompletedFeed(string missionName);
        public abstract void ShowLeveledUpFeed(string level);
        public abstract void ShowPlayerInviteDialog();
        public abstract void PostOpenGraphAction(FbOpenGraphAction openGraphAction);

        internal void SetIdentityInfo(string userName)
        {
            this.UserName = userName;
        }

        public void SetServerConnectionService(IServerConnectionService serverConnectionService)
        {
            this.serverConnectionService = serverConnectionService;
        }

        /// <summary>
        /// Builds an id from the user id and the current tick count, for example
        /// "42_&lt;ticks&gt;", and records it with its type as the latest feed. A null UserId gives
        /// an id starting with "_".
        /// </summary>
        protected string GenerateFeedId(WallPostType postType)
        {
            this.LastFeedType = postType;
            // Ticks give a fresh value on each call at normal call rates; two calls within one
            // tick would produce the same id.
            this.LastFeedId = this.UserId + "_" + DateTime.Now.Ticks;
            return this.LastFeedId;
        }

        /// <summary>
        /// Maps a wall post type to the matching Show method, passing additionalInfo only to the
        /// level and mission feeds. Types without a case are ignored.
        /// </summary>
        internal void PostFeed(FbWallPostType postType, string additionalInfo)
        {
            switch (postType)
            {
                case FbWallPostType.FB_WP_LEVELED_UP:
                    this.ShowLeveledUpFeed(additionalInfo);
                    break;
                case FbWallPostType.FB_WP_MISSION_COMPLETED:
                    this.ShowMissionCompletedFeed(additionalInfo);
                    break;
                case FbWallPostType.FB_WP_NEW_MISSION:
                    this.ShowNewMissionFeed(additionalInfo);
                    break;
                case FbWallPostType.FB_WP_VICTORY:
                    this.ShowVictoryFeed();
                    break;
                case FbWallPostType.FB_WP_PERFECT_VICTORY:
                    this.ShowPerfectVictoryFeed();
                    break;
                case FbWallPostType.FB_WP_EPIC_VICTORY:
                    this.ShowEpicVictoryFeed();
                    break;
                case FbWallPostType.NEED_AP:
                    this.ShowNeedApFeed();
                    break;
            }
        }

        // Credits icon ------------------------------
        private static Dictionary<PlatformType, Texture2D> creditsIcons = new Dictionary<PlatformType, Texture2D>();

        private static string FACEBOOK_CREDITS_ICON = "Textures/DynamicMenu/menu_FBcredit";
        private static string KONGREGATE_KREDS_ICON = "Textures/DynamicMenu/menu_Kreds";
        private static string FRIENDSTER_CREDITS_ICON = "Textures/DynamicMenu/menu_FriendsterCoin";

        /// <summary>
        /// Uses the current static platform, so the icon follows whatever platformType holds when
        /// it is asked for.
        /// </summary>
        public static Texture2D GetCreditsIcon()
        {
            return GetCreditsIcon(PlatformService.platformType);
        }

        private static Texture2D GetCreditsIcon(PlatformType platformType)
        {
            // Icons are cached per platform, so each resource path is loaded at most once.
            if (!creditsIcons.ContainsKey(platformType))
            {
                string iconPath = string.Empty;

                switch (platformType)
                {
                    case PlatformType.KONGREGATE:
                        iconPath = KONGREGATE_KREDS_ICON;
                        break;
                    case PlatformType.FRIENDSTER:
                        iconPath = FRIENDSTER_CREDITS_ICON;
                        break;
                    // Every platform other than Kongregate and Friendster, including Facebook and
                    // mobile, gets the Facebook credits icon.
                    default: // This is the case where platformType == FACEBOOK + MOBILE
                        iconPath = FACEBOOK_CREDITS_ICON;
                        break;
                }

                // The result of Resources.Load is stored even when it is null, so later calls
                // return the cached value without retrying the load.
                var texture2D = (Texture2D) Resources.Load(iconPath, typeof(Texture2D));
                creditsIcons[platformType] = texture2D;
            }
            return creditsIcons[platformType];
        }
    }
}
