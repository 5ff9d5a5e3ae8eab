/*
 * The popup service is fetched from the injector on the first click, not at construction, and is
 * then kept for later clicks.
 */
using CalvoTra.DuelingBlades.Injection;

namespace CalvoTra.DuelingBlades.Popup_Window.Options.Buttons {
	/// <summary>
	/// A Button that just closes pop ups.
	/// </summary>
	public class ClosePopupOption:ButtonOption {
		
		private PopupService popupService;
		
		public ClosePopupOption() : base(ButtonOptionType.CLOSE_POPUP) { }
		
		public override void HandleEvent() {
			if (popupService == null) {
				popupService = DuelingBladesInjector.PopupService;
			}
			
			popupService.CloseDisplayedPopup();
		}
	}
}
