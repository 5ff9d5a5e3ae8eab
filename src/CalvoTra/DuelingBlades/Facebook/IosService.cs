/*
 * iOS platform service that shows social features through a native Facebook plugin and the popup
 * service. On Facebook login, victory, mission and level events build a share title from the
 * active character's name, generate a feed id, and post a feed message linking to APP_URL with
 * that id. Open Graph actions are submitted with a lowercased action name and an object URL. Other
 * login types, such as Game Center, mostly get a popup explaining that the feature needs Facebook,
 * and purchases are not handled here.
 */
using System;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Facebook;
using UnityEngine;
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Facebook.OpenGraph;
using CalvoTra.DuelingBlades.Player;

namespace CalvoTra.DuelingBlades.Facebook
{
    public class IosService : PlatformService
    {
        /// <summary>
        /// Text shown by the popup when a social feature is used without Facebook login.
        /// </summary>
        private const string NotSupportedInGameCenterMsg = "This feature is only supported with Facebook Login!";

        /// <summary>
        /// The collaborators are injected through the constructor and never reassigned.
        /// </summary>
        private readonly FacebookConnect facebookPlugin;
        private readonly CharactersDataContainer charactersDataContainer;
        private readonly GameCenterConnect gameCenterConnect;
        private readonly PopupService popupService;

        public IosService(FacebookConnect facebookPlugin, CharactersDataContainer charactersDataContainer,
                          GameCenterConnect gameCenterConnect, PopupService popupService)
        {
            this.facebookPlugin = facebookPlugin;
            this.charactersDataContainer = charactersDataContainer;
            this.gameCenterConnect = gameCenterConnect;
            this.popupService = popupService;
        }

        /// <summary>
        /// Purchases do nothing on iOS; no popup tells the player.
        /// </summary>
        public override void BuyItem(string fbItemIdentifier)
        {
        }

        // Post feed ------------------------------
        public override void ShowNeedApFeed()
        {
            // Facebook players see a coming-soon popup here, while others see the Facebook-only
            // message, so both paths show a popup and nothing is posted.
            if (platformType == PlatformType.FACEBOOK)
            {
                popupService.DisplayInformation("This feature is coming soon!");
            }
            else
            {
                popupService.DisplayInformation(IosService.NotSupportedInGameCenterMsg);
            }
        }

        public override void ShowVictoryFeed()
        {
            if (platformType == PlatformType.FACEBOOK)
            {
                // The active character's name fills {0}. ActivePlayer must be set at this point,
                // or reading Name fails.
                var victoryShareTitle = string.Format("{0} emerged victorious in a battle against his enemy. Here's some bonus Experience Points he wish to share with you.",
                                      this.charactersDataContainer.ActivePlayer.Name);
                // Generating the id records it as LastFeedId with type EXP, so the same id reaches
                // the plugin, the link URL and the later server report.
                var feedId = GenerateFeedId(WallPostType.EXP);
                // Arguments are caption, feed id, share text, link and image. The link is APP_URL
                // + "?feed_id=" + id, and the image is under STATIC_DATA_LOC/img.
                this.facebookPlugin.FacebookPostFeedMessage("Victory!", feedId,
                                      victoryShareTitle,
                                      GameConfig.GetStringParam("APP_URL") + "?feed_id=" + feedId,
                                      GameConfig.GetStringParam ("STATIC_DATA_LOC") + "img/victory.png");
            }
            else
            {
                popupService.DisplayInformation(IosService.NotSupportedInGameCenterMsg);
            }
        }

        /// <summary>
        /// Unlike most methods here, non-Facebook players get no popup for perfect and epic
        /// victories; the call simply returns.
        /// </summary>
        public override void ShowPerfectVictoryFeed()
        {
            if (platformType == PlatformType.FACEBOOK)
            {
                var perfectVictoryShareTitle = string.Format("Wow! {0} defeated his opponent without getting hit once!  Indeed, a perfect victory against his opponent.",
                                                             this.charactersDataContainer.ActivePlayer.Name);
                var feedId = GenerateFeedId(WallPostType.EXP);
                facebookPlugin.FacebookPostFeedMessage("Perfect Victory!", feedId, perfectVictoryShareTitle,
                                                       GameConfig.GetStringParam("APP_URL") + "?feed_id=" + feedId,
                                                       GameConfig.GetStringParam ("STATIC_DATA_LOC") + "img/perfectvictory.png");
            }
        }

        public override void ShowEpicVictoryFeed()
        {
            if (platformType == PlatformType.FACEBOOK)
            {
                var epicVictoryShareTitle = string.Format("Wow! {0} defeated an extremely overpowered opponenet! You can't get more epic than that!",
                                                          this.charactersDataContainer.ActivePlayer.Name);
                var feedId = GenerateFeedId(WallPostType.EXP);
                facebookPlugin.FacebookPostFeedMessage("Epic Victory!", feedId, epicVictoryShareTitle,
                                                       GameConfig.GetStringParam("APP_URL") + "?feed_id=" + feedId,
                                                       GameConfig.GetStringParam ("STATIC_DATA_LOC") + "img/epicvictory.png");
            }
        }

        public override void ShowNewMissionFeed(string missionName)
        {
            if (platformType == PlatformType.FACEBOOK)
            {
				// The Facebook branch only logs a warning, so no post is made and no feed id is
				// generated.
				Debug.LogWarning("This is not enabled anymore!?!?! Why are you calling this");
            }
            else
            {
                popupService.DisplayInformation(IosService.NotSupportedInGameCenterMsg);
            }
        }

        public override void ShowMissionCompletedFeed(string missionName)
        {
            if (platformType == PlatformType.FACEBOOK)
            {
                // The mission name goes into {1} inside <b> tags, so the share text carries
                // markup.
                var missionCompletedShareTitle = string.Format("{0} just completed <b>{1}</b> mission! Here's some bonus Experience Points he wish to share with you.",
                                                        charactersDataContainer.ActivePlayer.Name, missionName);
                var feedId = GenerateFeedId(WallPostType.EXP);
                facebookPlugin.FacebookPostFeedMessage("Mission Complete!", feedId, missionCompletedShareTitle,
                                                       GameConfig.GetStringParam("APP_URL") + "?feed_id=" + feedId,
                                                       GameConfig.GetStringParam ("STATIC_DATA_LOC") + "img/MiniLOGO_01.png");
            }
            else
            {
                popupService.DisplayInformation(IosService.NotSupportedInGameCenterMsg);
            }
        }

        public override void ShowLeveledUpFeed(string level)
        {
            if (platformType == PlatformType.FACEBOOK)
            {
                // Level is passed as a string and placed into "Level {1}!", for example "Level
                // 12!".
                var leveledUpShareTitle = string.Format("{0} just reached another level. <b>Level {1}!</b>",
                                                        charactersDataContainer.ActivePlayer.Name, level);
                var feedId = GenerateFeedId(WallPostType.EXP);
                facebookPlugin.FacebookPostFeedMessage("Leveled Up!", feedId, leveledUpShareTitle,
                                                       GameConfig.GetStringParam("APP_URL") + "?feed_id=" + feedId,
                                                       GameConfig.GetStringParam ("STATIC_DATA_LOC") + "img/MiniLOGO_01.png");
            }
            else
            {
                popupService.DisplayInformation(IosService.NotSupportedInGameCenterMsg);
            }
        }

        public override void ShowPlayerInviteDialog()
        {
            if (platformType == PlatformType.FACEBOOK)
            {
                // The plugin opens its own invite dialog; nothing is sent to the game server from
                // here.
                facebookPlugin.ShowFriendsInviteDialog();
            }
            else
            {
                popupService.DisplayInformation(IosService.NotSupportedInGameCenterMsg);
            }
        }

        /// <summary>
        /// Only Facebook logins submit the action; other platforms return without a popup.
        /// </summary>
        public override void PostOpenGraphAction(FbOpenGraphAction openGraphAction)
        {
            if (platformType == PlatformType.FACEBOOK)
            {
                // The object URL is the configured Open Graph base plus the action's page, for
                // example base + "defeat_<boss>.html".
                var objectUrl = GameConfig.GetStringParam("OPEN_GRAPH_DATA_LOC") + openGraphAction.GetPostURL();
                // The action name is the enum name in lower case, for example DEFEAT becomes
                // "defeat".
                var actionName = openGraphAction.ActionType.ToString().ToLower();
                
                Debug.Log("Attempting to post open graph action: " + actionName + " with object path: " + objectUrl);
                facebookPlugin.SubmitOpenGraphAction(actionName, objectUrl);
            }
        }
    }
}
