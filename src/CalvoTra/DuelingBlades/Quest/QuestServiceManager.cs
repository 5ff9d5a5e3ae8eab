/*
 * Turns quest UI actions into server requests, after checking QuestService state, server shutdown
 * and the player's AP.
 */
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades.Challengers;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Shutdown;

namespace CalvoTra.DuelingBlades.Quest
{
    public class QuestServiceManager
    {
        public QuestService qs;
        public IServerConnectionService connection;
        public PopupService popupService;
        public ChallengersManager challengersManager;
        public CharactersDataContainer charactersDataContainer;

        internal void Shuffle()
        {
            if (qs.CanShuffle)
            {
                connection.ShuffleQuestEnemy();
            }
        }

        /// <summary>
        /// Returns false and sends nothing while the card is face down, during server shutdown, or
        /// when AP is below AP_COST_TO_BATTLE_AI. In the last two cases it shows a popup. Otherwise
        /// it records the active challenger before requesting the challenge.
        /// </summary>
        internal bool Fight()
        {
            if (qs.DisplayTapMe)
            {
                return false;
            }

            if (ServerShutdownState.IsInShutdown)
            {
                popupService.DisplayCantBattleDuringServerRestart();
                return false;
            }

			if (charactersDataContainer.ActivePlayer.PlayerCommonData.Ap < GameConfig.GetIntParam("AP_COST_TO_BATTLE_AI"))
			{
				popupService.DisplayNeedAp();
				return false;
			}

            challengersManager.SetActiveChallengerId(qs.ChallengerToFight);

            connection.RequestChallenge(qs.ChallengerToFightId);

            return true;
        }

        /// <summary>
        /// Does nothing once the card is revealed. The server is told first, and then the local
        /// state flips.
        /// </summary>
        internal void Tapped()
        {
            if (qs.DisplayTapMe)
            {
                connection.SendQuestTapped();
                qs.Tapped();
            }
        }
        
        /// <summary>
        /// Sends only when more than one win is still needed; with 1 or 0 wins left nothing
        /// happens.
        /// </summary>
        public void fightNowWithDiamonds()
        {
			if (qs.WinsToUnlockNextStep > 1)
			{
                connection.RequestEncounterChallengerByUsingDiamonds();	
			}
        }
    }
}
