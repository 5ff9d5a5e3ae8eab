/*
 * Popup button with the NEXT_DIALOG id. It closes the displayed popup first, then tells the dialog
 * entity given at construction that its dialog is finished, so the popup is already gone when the
 * entity continues.
 */
using CalvoTra.DuelingBlades.Tutorial.Dialog;
using CalvoTra.DuelingBlades.Injection;

namespace CalvoTra.DuelingBlades.Popup_Window.Options.Buttons{
	public class CombatTutorialNextOption : ButtonOption {
		private readonly DialogEntity dialogEntity;
		private readonly PopupService popupService = DuelingBladesInjector.PopupService;

		public CombatTutorialNextOption(DialogEntity dialogEntity)
		: base(ButtonOptionType.NEXT_DIALOG) {
			this.dialogEntity = dialogEntity;
		}

		public override void HandleEvent() {
			popupService.CloseDisplayedPopup();
			dialogEntity.OnFinishedDialog();
		}
	}
}
