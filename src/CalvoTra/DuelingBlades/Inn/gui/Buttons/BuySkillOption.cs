/*
 * Popup OK button that closes the displayed popup and asks its BuySkillHandler to buy the skill,
 * passing along the caller's response delegate.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Inn.SliderItems;
using CalvoTra.DuelingBlades.Network.ResponseService;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Popup_Window.Options;

namespace CalvoTra.DuelingBlades.Inn.gui.Buttons
{
	public class BuySkillOption : ButtonOption
	{
		private readonly BuySkillHandler buySkillHandler;
		private readonly ReceivedResponse receivedResponse;
		/// <summary>
		/// Taken from the injector when the option is constructed, not passed in by the caller.
		/// </summary>
		private readonly PopupService popupService = DuelingBladesInjector.PopupService;
	
		public BuySkillOption (BuySkillHandler buySkillHandler, ReceivedResponse receivedResponse) : base(ButtonOptionType.OK)
		{
			this.buySkillHandler = buySkillHandler;
			this.receivedResponse = receivedResponse;
		}
	
		public override void HandleEvent ()
		{
			// Closing comes first, so the popup is gone before the purchase request starts.
			popupService.CloseDisplayedPopup();
			buySkillHandler.BuySkill(receivedResponse);
		}
		
	}
}
