/*
 * A popup button option that closes the displayed popup, starts loading the player creation level
 * and shows the loading bar with that level's loading status.
 */
using CalvoTra.DuelingBlades.LoadLevelUtility;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Popup_Window.Options;
using CalvoTra.UnityCommons.Util.Loading;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Account
{
    public class SkipTutorialButtonHandler : ButtonOption
    {
        private readonly LoadingBar loadingBar = Injection.DuelingBladesInjector.LoadingBar;
        private readonly ILoadLevelUtil loadLevelUtil;
        private readonly PopupService popupService = Injection.DuelingBladesInjector.PopupService;

        public SkipTutorialButtonHandler(ILoadLevelUtil loadLevelUtil) : base(ButtonOptionType.CLOSE_POPUP)
        {
            this.loadLevelUtil = loadLevelUtil;
        }

        public override void HandleEvent()
        {
            // The popup is closed before the level load begins.
            popupService.CloseDisplayedPopup();
            var loadingStatus = loadLevelUtil.LoadLevel(DuelingBladesLevel.PlayerCreation);
            loadingBar.loadingBarOn("Character Creation", loadingStatus);
        }
    }
}
