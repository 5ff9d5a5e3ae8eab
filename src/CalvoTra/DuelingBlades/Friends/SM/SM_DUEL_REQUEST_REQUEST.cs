using CalvoTra.DuelingBlades.BattleLobby.CM;
using CalvoTra.DuelingBlades.Friends;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Popup_Window.Options;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.Duelingblades.Friends.SM
{
	/// <summary>
	/// Shows a duel between allies: the requestor waits with a cancel button, the challenged
	/// player gets accept and cancel. Either button closes the popup and answers the server.
	/// </summary>
	public class SM_DUEL_REQUEST_REQUEST : ServerRequestImpl<SM_DUEL_REQUEST>
	{
		private readonly FriendsManager friendsManager = DuelingBladesInjector.FriendsManager;
		private readonly PopupService popupService = DuelingBladesInjector.PopupService;

		protected override void run(SM_DUEL_REQUEST serverPacket)
		{
			FbAlly fbAlly = friendsManager.GetAllyByOid(serverPacket.otherPlayerId);
			ButtonOption cancelOption = new DuelResponseOption(ButtonOptionType.CANCEL_DUEL, false, serverPacket.Connection, popupService);

			if (serverPacket.requestor)
			{
				popupService.DisplayYouRequestedDuel(fbAlly, serverPacket.otherPlayerName, serverPacket.time, cancelOption);
			}
			else
			{
				ButtonOption acceptOption = new DuelResponseOption(ButtonOptionType.ACCEPT_DUEL, true, serverPacket.Connection, popupService);
				popupService.DisplayYouveBeenChallengedForDuel(fbAlly, serverPacket.otherPlayerName, serverPacket.time, cancelOption, acceptOption);
			}
		}

		/// <summary>
		/// Closes the duel popup and sends whether the duel is accepted.
		/// </summary>
		private class DuelResponseOption : ButtonOption
		{
			private readonly bool accept;
			private readonly IConnection connection;
			private readonly PopupService popupService;

			public DuelResponseOption(ButtonOptionType id, bool accept, IConnection connection, PopupService popupService)
				: base(id)
			{
				this.accept = accept;
				this.connection = connection;
				this.popupService = popupService;
			}

			public override void HandleEvent()
			{
				popupService.CloseDisplayedPopup();
				connection.SendPacket(new CM_DUEL_RESPONSE_TEMPLATE(accept));
			}
		}
	}
}
