/*
 * Popup button that closes the current popup and then asks the platform service to show its
 * need-AP feed. The caller supplies the platform service, and the popup service comes from the
 * injector.
 */
using UnityEngine;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Facebook;

namespace CalvoTra.DuelingBlades.Popup_Window.Options.Buttons {
	public class ApRequestOption : ButtonOption {
		private readonly PlatformService platformService;
		private readonly PopupService popupService = DuelingBladesInjector.PopupService;

		public ApRequestOption(ButtonOptionType optionType, PlatformService platformService) : base(optionType) {
			this.platformService = platformService;
		}
		public override void HandleEvent() {
			popupService.CloseDisplayedPopup();
			platformService.ShowNeedApFeed();
		}
	}
}
