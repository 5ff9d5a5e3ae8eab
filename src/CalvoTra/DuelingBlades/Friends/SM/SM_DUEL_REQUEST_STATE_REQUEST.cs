using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.Duelingblades.Friends.SM
{
	/// <summary>
	/// Ends a duel request: the waiting popup is closed, and a cancelled or rejected request is
	/// told to the player. An accepted duel goes on to the lobby.
	/// </summary>
	public class SM_DUEL_REQUEST_STATE_REQUEST : ServerRequestImpl<SM_DUEL_REQUEST_STATE>
	{
		private readonly PopupService popupService = DuelingBladesInjector.PopupService;

		protected override void run(SM_DUEL_REQUEST_STATE serverPacket)
		{
			popupService.CloseDisplayedPopup();

			switch (serverPacket.state)
			{
				case State.CANCELLED_BY_REQUESTOR:
					popupService.DisplayInformation(serverPacket.playerName + " cancelled the duel.");
					break;
				case State.REJECTED:
					popupService.DisplayInformation(serverPacket.playerName + " rejected the duel.");
					break;
			}
		}
	}
}
