/*
 * Enumerates four Open Graph action kinds: defeat, purchase, unlock and win.
 */
namespace CalvoTra.DuelingBlades.Facebook.OpenGraph
{
    public enum FbOpenGraphActionType
    {
        DEFEAT,
        PURCHASE,
        UNLOCK,
        WIN
    }
}
