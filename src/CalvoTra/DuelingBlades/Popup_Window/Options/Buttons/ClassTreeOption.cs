/*
 * Popup button with the LEVEL_UP_CLASS_TREE id. Clicking it closes the displayed popup and does
 * nothing more.
 */
using CalvoTra.DuelingBlades.Injection;

namespace CalvoTra.DuelingBlades.Popup_Window.Options.Buttons {
	
	public class ClassTreeOption : ButtonOption {

		private readonly PopupService popupService = DuelingBladesInjector.PopupService;
		
		public ClassTreeOption():base(ButtonOptionType.LEVEL_UP_CLASS_TREE) {
		}

		public override void HandleEvent() {
			popupService.CloseDisplayedPopup();
		}
	}
}
