/*
 * Holds the client's quest state: the challenger to fight, the challenger to unlock, the wins
 * still needed, and whether the fight card is still face down (DisplayTapMe). SetState applies a
 * server QuestState, then raises QuestStateChangedEvent, and raises
 * NewChallengerToFightChosenEvent only if the fight target's id changed. It then relocks every
 * challenger above the last practice unlock. The read-only properties turn this state into UI
 * strings and fall back to placeholders when no challenger is set.
 */
using CalvoTra.DuelingBlades.Challengers;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Missions;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace CalvoTra.DuelingBlades.Quest
{
    public class QuestService
    {
        public delegate void NewChallengerToFightChosen();
        public event NewChallengerToFightChosen NewChallengerToFightChosenEvent;

        public delegate void QuestStateChanged();
        public event QuestStateChanged QuestStateChangedEvent;

        public ChallengersData challengersData;
        public CharactersDataContainer charactersDataContainer;
        public MissionData missionData;

        /// <summary>
        /// Null until the first SetState, so the sprite and level getters need a state to have
        /// arrived once DisplayTapMe is false.
        /// </summary>
        public ChallengerInfo ChallengerToFight;

        private int winsToUnlockNextChallenger;
        private ChallengerInfo challengerToUnlock;

        /// <summary>
        /// Starts true, so the card is face down. Tapped clears it, and SetState sets it to the
        /// opposite of ChallengerToFightRevealed.
        /// </summary>
        public bool DisplayTapMe = true;

        public string CurrentEnemySpriteName
        {
            get { return DisplayTapMe ? "Card_Tap" : ChallengerToFight.BigAtlasCard; }
        }

        public string CurrentEnemyLevel
        {
            get { return DisplayTapMe ? "?" : ChallengerToFight.Npc.Level.ToString(); }
        }

        /// <summary>
        /// Returns 0 when no challenger is set. Before the first state, an incoming fight id of 0
        /// therefore counts as no change in SetState.
        /// </summary>
        public byte ChallengerToFightId
        {
            get { return (ChallengerToFight == null) ? (byte)0 : ChallengerToFight.ChallengerId; }
        }

        public int WinsToUnlockNextStep
        {
            get { return (challengerToUnlock == null) ? 0 : winsToUnlockNextChallenger; }
        }

        public string EnemyToUnlockSpriteName
        {
            get { return (challengerToUnlock == null) ? string.Empty : challengerToUnlock.SmallAtlasCard; }
        }

        public string EnemyToUnlockName
        {
            get { return (challengerToUnlock == null) ? "---------------" : challengerToUnlock.Npc.Name; }
        }

        /// <summary>
        /// Reads only the first related mission of the challenger to unlock, so that challenger
        /// needs at least one related mission id.
        /// </summary>
        public string MissionToUnlockExpReward
        {
            get
            {
                return (challengerToUnlock == null)
                    ? "--"
                    : missionData.GetMissionTemplate(challengerToUnlock.RelatedMissionIds[0]).GetExpReward().ToString();
            }
        }

        public string MissionToUnlockGoldReward
        {
            get
            {
                return (challengerToUnlock == null)
                    ? "--"
                    : missionData.GetMissionTemplate(challengerToUnlock.RelatedMissionIds[0]).GetGoldReward().ToString();
            }
        }

        /// <summary>
        /// True when nothing is left to unlock, or when the card is revealed and more than one win
        /// is still needed. With 2 wins left and the card revealed it gives true; with 1 win left
        /// it gives false.
        /// </summary>
        public bool CanShuffle
        {
            get { return (challengerToUnlock == null) || ((!DisplayTapMe) && (winsToUnlockNextChallenger > 1)); }
        }

        /// <summary>
        /// Always false while the card is face down, even if the challenger has an active mission.
        /// </summary>
        public bool CurrentMission
        {
            get
            {
                return (DisplayTapMe == true) ? false : (GetFirstActiveMissionForCurrentChallenger() != null);
            }
        }

        public string CurrentMissionProgress
        {
            get
            {
                if (CurrentMission)
                {
                    Mission mission = GetFirstActiveMissionForCurrentChallenger();

                    // The fraction is scaled and truncated, so 0.456 becomes 45 and is shown as
                    // "45%".
                    return ((int)(mission.GetPercentComplete() * 100)).ToString() + "%";
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// DisplayTapMe is cleared only when something listens to the event; with no subscriber the
        /// card stays face down.
        /// </summary>
        public void Tapped()
        {
            if (NewChallengerToFightChosenEvent != null)
            {
                DisplayTapMe = false;
                NewChallengerToFightChosenEvent();
            }
        }

        public void SetState(QuestState questState)
        {
            //type check needs to be done here because newly unlocked challenger isn't set in challengersData yet.
            bool newChallengerToFightSet = ChallengerToFightId != questState.ChallengerToFight;

            //this is a hack to handle a scenario where un unlock challenger message is displayed in victory panel in the event that a player hits 1 challenger multiple times before he shuffles.
            SetChallengerToUnlock(questState.ChallengerToUnlock);
            // Throws if the id is not in challengersData, unlike SetChallengerToUnlock, which
            // falls back to null.
            SetChallengerToFight(questState.ChallengerToFight);
            this.DisplayTapMe = !questState.ChallengerToFightRevealed;
            this.winsToUnlockNextChallenger = questState.WinsToUnlock;

            // Raised after all fields are updated, so handlers read the new state.
            if (QuestStateChangedEvent != null)
            {
                QuestStateChangedEvent();
            }

            // Uses the comparison made before SetChallengerToFight replaced the challenger.
            if (newChallengerToFightSet && NewChallengerToFightChosenEvent != null)
            {
                NewChallengerToFightChosenEvent();
            }

            foreach (var challengerInfo in challengersData.Challengers.Values)
            {
                // With a last unlocked id of 3, challengers 1 to 3 are unlocked and 4 and above
                // are locked.
                challengerInfo.Locked = challengerInfo.ChallengerId > questState.LastUnlockedChallengerForPractice;
            }
        }

        /// <summary>
        /// An id that is not in the table sets null, which switches the unlock properties to their
        /// placeholder values.
        /// </summary>
        private void SetChallengerToUnlock(byte challengerId)
        {
            if (challengersData.Challengers.ContainsKey(challengerId))
            {
                challengerToUnlock = challengersData.Challengers[challengerId];
            }
            else
            {
                challengerToUnlock = null;
            }
        }
        
        private void SetChallengerToFight(byte challengerId)
        {
            ChallengerToFight = challengersData.Challengers[challengerId];
        }

        /// <summary>
        /// Returns null when no challenger is set; otherwise it takes the player's first active
        /// mission among the challenger's related missions.
        /// </summary>
        private Mission GetFirstActiveMissionForCurrentChallenger()
        {
            if (ChallengerToFight != null)
            {
                return charactersDataContainer.ActivePlayer.PlayerMissions.GetFirstActiveMission(ChallengerToFight.RelatedMissionIds);
            }
            return null;
        }
    }
}
