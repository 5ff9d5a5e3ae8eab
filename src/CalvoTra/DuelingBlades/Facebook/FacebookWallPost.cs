/*
 * Enums for social posting: kinds of wall post, the platform a session runs on, and whether a post
 * is about experience or AP.
 */
namespace CalvoTra.DuelingBlades.Facebook
{
    public enum FbWallPostType
    {
        FB_WP_LEVELED_UP, FB_WP_MISSION_COMPLETED, FB_WP_NEW_MISSION, FB_WP_VICTORY, FB_WP_PERFECT_VICTORY,
        FB_WP_EPIC_VICTORY, NEED_AP
    }

    public enum PlatformType
    {
        FRIENDSTER, KONGREGATE, FACEBOOK, DEVEVELOPER_TESTING, GAMECENTER, ANDROID
    }

    public enum WallPostType
    {
        EXP, AP
    }
}
