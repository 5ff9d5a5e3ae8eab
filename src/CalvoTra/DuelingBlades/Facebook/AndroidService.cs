/*
 * Android implementation of the platform service contract, in which every override returns without
 * doing anything. The Facebook checks in the feed and Open Graph methods wrap empty blocks, so
 * calls have no effect whatever platformType holds. Callers can still use the full PlatformService
 * interface on Android without branching on the device.
 */
using CalvoTra.DuelingBlades.Facebook.OpenGraph;

namespace CalvoTra.DuelingBlades.Facebook
{
    public class AndroidService : PlatformService
    {
        public AndroidService()
        {
        }

        /// <summary>
        /// Purchases are ignored here: no store call, popup or server message follows.
        /// </summary>
        public override void BuyItem(string fbItemIdentifier)
        {
        }

        public override void ShowNeedApFeed()
        {
            // platformType is the static value shared by every PlatformService instance, written
            // by FacebookContainer.SetPlatformType.
            if (platformType == PlatformType.FACEBOOK)
            {
            }
        }

        public override void ShowVictoryFeed()
        {
            if (platformType == PlatformType.FACEBOOK)
            {
            }
        }

        public override void ShowPerfectVictoryFeed()
        {
            if (platformType == PlatformType.FACEBOOK)
            {
            }
        }

        public override void ShowEpicVictoryFeed()
        {
            if (platformType == PlatformType.FACEBOOK)
            {
            }
        }

        public override void ShowNewMissionFeed(string missionName)
        {
            if (platformType == PlatformType.FACEBOOK)
            {
            }
        }

        public override void ShowMissionCompletedFeed(string missionName)
        {
            if (platformType == PlatformType.FACEBOOK)
            {
            }
        }

        public override void ShowLeveledUpFeed(string level)
        {
            if (platformType == PlatformType.FACEBOOK)
            {
            }
        }

        public override void ShowPlayerInviteDialog()
        {
        }

        /// <summary>
        /// The action object is accepted but never read, so GetPostURL is not called on Android.
        /// </summary>
        public override void PostOpenGraphAction(FbOpenGraphAction openGraphAction)
        {
            if (platformType == PlatformType.FACEBOOK)
            {
            }
        }
    }
}
