/*
 * Open Graph win action for player-versus-player battles, with a fixed page and the WIN action
 * type.
 */
namespace CalvoTra.DuelingBlades.Facebook.OpenGraph
{
    public class FbOpenGraphWinPvpAction : FbOpenGraphAction
    {
        /// <summary>
        /// Same text as the page name's stem; GetPostURL writes the page name out in full.
        /// </summary>
        public const string WinPvpBattleObject = "win_pvp_battle";

        public FbOpenGraphWinPvpAction() : base(FbOpenGraphActionType.WIN)
        {
        }

        public override string GetPostURL()
        {
            // Fixed page name; the action type passed to the base is WIN.
            return "win_pvp_battle.html";
        }
    }
}
