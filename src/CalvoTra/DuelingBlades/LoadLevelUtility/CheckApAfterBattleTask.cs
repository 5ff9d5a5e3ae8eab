/*
 * A post-loading task that, once a level has loaded, shows a popup to the player when their AP is
 * not above the configured cost of a battle.
 */
using CalvoTra.UnityCommons.Util.Loading;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Popup_Window;

namespace CalvoTra.DuelingBlades.LoadLevelUtility
{
    public class CheckApAfterBattleTask : ILoadingTask, IPostLoadingTask
    {
        private readonly GamePlayer gamePlayer;
        private readonly PopupService popupService;

        public CheckApAfterBattleTask(GamePlayer gamePlayer, PopupService popupService)
        {
            this.gamePlayer = gamePlayer;
            this.popupService = popupService;
        }

        // IPostLoadingTask
        public void StartPostLoadingTask()
        {
            // The comparison is <=, so AP exactly equal to the cost still triggers the popup; e.g.
            // a cost of 5 with AP 5 shows it.
            if (gamePlayer.PlayerCommonData.Ap <= GameConfig.GetIntParam("AP_COST_TO_BATTLE_PLAYER"))
            {
                popupService.DisplayNeedAp();
            }
        }
    }
}
