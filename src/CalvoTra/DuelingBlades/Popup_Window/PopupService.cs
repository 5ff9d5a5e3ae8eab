/*
 * Popup contract grouped by region: errors, information, confirmations, loading, tutorials,
 * purchase confirmations, mission notices, duel requests, AP and currency offers, and opponent
 * search. Most calls take message text and ButtonOption values for the buttons. Init,
 * CloseDisplayedPopup and ClearPopupQueue manage the popup state, and IsDisplayingPopup reports
 * whether one is showing.
 */
using CalvoTra.DuelingBlades.Missions;
using CalvoTra.DuelingBlades.Popup_Window.Options;
using CalvoTra.DuelingBlades.Popup_Window.Options.Buttons;
using CalvoTra.Duelingblades.Friends;

namespace CalvoTra.DuelingBlades.Popup_Window
{
	public interface PopupService
	{
		void Init();

		void CloseDisplayedPopup();

        void ClearPopupQueue();

		#region Error Service

		void DisplayError(string errorMsg);

	    void DisplayError(string errorMsg, ButtonOption onConfirmError);

	    void DisplayBlockingMessage(string message);

		#endregion

		#region Information Service

		void DisplayInformation(string message);

		#endregion

		#region Confirmation Service

		/// <summary>
		/// denyOption defaults to null, so a confirmation can be requested with only a confirm
		/// option.
		/// </summary>
		void DisplayConfirmation(string confirmMsg, ButtonOption confirmOption, ButtonOption denyOption = null);

		#endregion

		#region Loading Service

		void DisplayLoading(string loadingMsg);

		#endregion

		#region Tutorial Service

        void RequestDesireToDoTutorial();

		void DisplayTutorialDialog(Popup popup, string dialog, CombatTutorialNextOption nextButtonOption);

		#endregion

		#region BlacksmithPopup Service

		void ConfirmBlacksmithPurchase(string itemName, string description, int amount, ButtonOption confirmBuyOption);

		#endregion

		#region ItemShop Service

		/// <summary>
		/// Gold and diamond purchases take the same parameters, so the currency is chosen by which
		/// method is called, not by an argument.
		/// </summary>
		void ConfirmShopPurchaseGold(string itemName, string description, int amount, ButtonOption confirmBuyOption);
        void ConfirmShopPurchaseDiamond(string itemName, string description, int amount, ButtonOption confirmBuyOption);

		#endregion

		#region ChallengerDialog Service

		void DisplayChallengerDialog(string dialog, ButtonOption nextButtonOption);

		#endregion

		#region Missions
		
		void DisplayNewMission(MissionTemplate missionTemplate);

		void DisplayCompletedMission(MissionTemplate missionTemplate);

        void DisplayMissionDescription(MissionTemplate missionTemplate);

		#endregion

		#region Quick Battle Duel Request Handling

		/// <summary>
		/// Both duel dialogs take the ally, a player name and a float time; only the incoming
		/// challenge adds an accept option.
		/// </summary>
		void DisplayYouRequestedDuel(FbAlly fbAlly, string playerName, float time, ButtonOption cancelButtonOption);

		void DisplayYouveBeenChallengedForDuel(FbAlly fbAlly, string playerName, float time, ButtonOption cancelButtonOption, ButtonOption acceptButtonOption);

		#endregion

		#region Need AP

        void DisplayNeedAp();

		#endregion

		#region Buy Gold

		void DisplayBuyGold();

		#endregion

		#region Buy Diamond

		void DisplayBuyDiamond(string originName);

		#endregion

		#region GameStates


		bool IsDisplayingPopup();

		#endregion

		#region SearchingForOpponent

		/// <summary>
		/// Takes a CancelQuickBattleButtonOption rather than a plain ButtonOption.
		/// </summary>
		void DisplaySearchingForOpponent(CancelQuickBattleButtonOption buttonOption);

        void DisplayCantBattleDuringServerRestart();

	    #endregion
	}
}
