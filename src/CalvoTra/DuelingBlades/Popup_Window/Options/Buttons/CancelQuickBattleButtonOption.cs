/*
 * Popup button with the CLOSE_POPUP id. It closes the displayed popup and then tells the server
 * connection service, supplied by the caller, to cancel the quick battle.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.Duelingblades.Network;

namespace CalvoTra.DuelingBlades.Popup_Window.Options.Buttons {
	public class CancelQuickBattleButtonOption : ButtonOption {

		private IServerConnectionService serverConnectionService;
		private readonly PopupService popupService = DuelingBladesInjector.PopupService;
		
		public CancelQuickBattleButtonOption(IServerConnectionService serverConnectionService)
		:base(ButtonOptionType.CLOSE_POPUP) {
			this.serverConnectionService = serverConnectionService;
		}

		public override void HandleEvent() {
			popupService.CloseDisplayedPopup();
			serverConnectionService.CancelQuickBattle();
		}
	}
}
