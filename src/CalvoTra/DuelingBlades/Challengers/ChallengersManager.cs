/*
 * Exposes the challenger table and prepares intro and outro dialog for a chosen challenger.
 * SetActiveChallengerId builds both sessions only when the active player has the challenger's
 * first related mission active; otherwise sessions stored earlier stay in place. Each getter hands
 * its stored session out once and resets the field to NULL_SESSION, so a repeated call yields
 * NULL_SESSION.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Missions;
using CalvoTra.DuelingBlades.Popup_Window;

namespace CalvoTra.DuelingBlades.Challengers {

    public class ChallengersManager {

        /// <summary>
        /// Nothing here assigns these fields; they must be set before any method runs.
        /// </summary>
        public ChallengersData challengersData;
        public MissionService missionService;
        public CharactersDataContainer charactersDataContainer;
        public PopupService popupService;

        private DialogSession currentIntroDialogSession = DialogSession.NULL_SESSION;
        private DialogSession currentOutroDialogSession = DialogSession.NULL_SESSION;

        public Dictionary<byte, ChallengerInfo> GetChallengers() {
            return challengersData.Challengers;
        }

        public void SetActiveChallengerId(ChallengerInfo challengerInfo) {
            // An empty RelatedMissionIds never reaches the index, because && stops at the Count
            // test.
            if (challengerInfo.RelatedMissionIds.Count > 0 && charactersDataContainer.ActivePlayer.PlayerMissions.HasActiveMission(challengerInfo.RelatedMissionIds[0])) {
                currentIntroDialogSession = new DialogSession(challengerInfo.IntroDialogGroups.ToArray(), popupService);
                currentOutroDialogSession = new DialogSession(challengerInfo.OutroDialogGroups.ToArray(), popupService);    
            }
        }

        public DialogSession GetActiveIntroDialogSession() {
            DialogSession toReturn = currentIntroDialogSession;
            currentIntroDialogSession = DialogSession.NULL_SESSION;
            return toReturn;
        }

        public DialogSession GetActiveOutroDialogSession() {
            DialogSession toReturn = currentOutroDialogSession;
            currentOutroDialogSession = DialogSession.NULL_SESSION;
            return toReturn;
        }

    }

}
