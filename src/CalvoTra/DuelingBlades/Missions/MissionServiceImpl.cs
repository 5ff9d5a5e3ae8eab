/*
 * Keeps the active player's mission lists in step with server broadcasts. Init subscribes three
 * handlers to MissionCallbacks and must run before mission packets arrive. A full data packet
 * clears and rebuilds the active and completed lists, an update overwrites objective counts, and a
 * completion moves a mission from active to completed. After a completion or a level-up, every
 * mission template is scanned, and any that the player may now take is started locally with zeroed
 * objectives. OnUpdateMissionCacheEvent is raised after these changes so that listeners can
 * refresh.
 */
using System;
using System.Collections.Generic;
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Missions.PacketData;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Popup_Window;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Missions {
    public class MissionServiceImpl : MissionService {
        public CharactersDataContainer charactersDataContainer;
        public MissionData missionData;
        public IServerConnectionService serverConnectionService;
        public MissionCallbacks missionCallbacks;
        public PopupService popupService;

        public event UpdateMissionCacheEvent OnUpdateMissionCacheEvent;

        /// <summary>
        /// Set on the first mission data packet so that onLeveledUp is subscribed only once.
        /// </summary>
        private bool attachedLevelUpListener = false;

        public void Init() {
            missionCallbacks.OnCompleteMission += completeMission;
            missionCallbacks.OnReceivedMissionData += handleReceivedMissionData;
            missionCallbacks.OnUpdateMission += updateMission;
        }

        private void onLeveledUp() {
            // The cache event fires only if the level-up actually started at least one mission.
            if (checkNewStartMissions(charactersDataContainer.ActivePlayer) &&
                OnUpdateMissionCacheEvent != null) {
                OnUpdateMissionCacheEvent();
            }
        }

        private void addActiveMission(int missionId, byte[] status, bool newMission) {
            MissionTemplate template = missionData.GetMissionTemplate(missionId);
            createMission(template, status, newMission);
        }

        private void addCompletedMission(int missionId, byte completions) {
            MissionTemplate template = missionData.GetMissionTemplate(missionId);
            CompletedMission completedMission = new CompletedMission(template, completions);
            // Assigned by key, so a duplicate id in the packet replaces the earlier entry instead
            // of throwing.
            charactersDataContainer.ActivePlayer.PlayerMissions.CompletedMissions[template.Id] = completedMission;
        }

        private void completeMission(int missionId, byte completions) {
            Debug.Log("Completed mission: " + missionId);
            try {
                GamePlayer activePlayer = charactersDataContainer.ActivePlayer;
                PlayerMissions playerMissions = activePlayer.PlayerMissions;

                // The template has to be read here, before RemoveActiveMission below drops the
                // active mission.
                MissionTemplate template = playerMissions.GetActiveMission(missionId).MissionTemplate;
                // Update the completed mission
                if (playerMissions.CompletedMissions.ContainsKey(missionId)) {
                    playerMissions.CompletedMissions[missionId].Completions = completions;
                }
                else {
                    playerMissions.CompletedMissions[missionId] = new CompletedMission(template, completions);
                }

                // Display the mission complete window
                popupService.DisplayCompletedMission(template);
                // Remove the active mission
                playerMissions.RemoveActiveMission(missionId);

                // Runs after the removal so HasActiveMission no longer blocks this mission; it can
                // start again if checkCompletionRequirements and its requirements allow.
                checkNewStartMissions(activePlayer);

                if (OnUpdateMissionCacheEvent != null) {
                    OnUpdateMissionCacheEvent();
                }
            }
            catch (Exception ex) {
                // The exception is logged and swallowed; any steps done before the failure stay
                // applied.
                Debug.LogWarning("Error setting up completing mission: " + ex);
            }
        }

        private bool checkNewStartMissions(GamePlayer player) {
            bool updated = false;
            // A mission started here becomes active, so later scans skip it through
            // checkCompletionRequirements.
            foreach (MissionTemplate missionTemplate in missionData.GetMissionTemplates()) {
                if (checkCompletionRequirements(player.PlayerMissions, missionTemplate) &&
                        missionTemplate.MeetsRequirements(player)) {
                    startMission(missionTemplate);
                    updated = true;
                } 
            }
            return updated;
        }

        /// <summary>
        /// Returns false when the mission is already active or HasCompletedMission reports it at
        /// MaxCompletions; otherwise true.
        /// </summary>
        private bool checkCompletionRequirements(PlayerMissions playerMissions, MissionTemplate template) {
            bool meetsCompletionReq = true;
            if (playerMissions.HasActiveMission(template.Id)) {
                meetsCompletionReq = false;
            }
            else if (playerMissions.HasCompletedMission(template.Id, template.MaxCompletions)) {
                meetsCompletionReq = false;
            }
            return meetsCompletionReq;
        }

        private void updateMission(int missionId, byte[] objectiveStatus) {
            Mission mission = charactersDataContainer.ActivePlayer.PlayerMissions.GetActiveMission(missionId);
            
            // Status index i goes to objective id i + 1: status {2, 0} sets objective 1 to 2 and
            // objective 2 to 0.
            for (byte i = 0; i < objectiveStatus.Length; ++i) {
                mission.UpdateObjective((byte)(i + 1), objectiveStatus[i]);
            }
        }

        private void createMission(MissionTemplate template, byte[] status, bool newMission) {
            Dictionary<byte, Objective> objectives = new Dictionary<byte, Objective>();
            foreach (ObjectiveTemplate objectiveTemplate in template.ObjectiveTemplates) {
                byte index = objectiveTemplate.Id;
                Debug.Log("Creating Objective " + objectiveTemplate);
                // Objective ids are 1-based: id 1 reads status[0], so status must hold at least as
                // many entries as the highest objective id.
                objectives[index] = new Objective(objectiveTemplate, status[index-1]);
            }
            Mission mission = new Mission(template, objectives, newMission);
            charactersDataContainer.ActivePlayer.PlayerMissions.AddActiveMission(mission);
            Debug.Log("New mission count: " + charactersDataContainer.ActivePlayer.PlayerMissions.ActiveMissionsCount);
        }

        private void startMission(MissionTemplate template) {
            // One zero byte per objective template, so each new objective starts at SuccessCount
            // 0; indexing in createMission needs objective ids within 1..Count.
            byte[] blankStatus = new byte[template.ObjectiveTemplates.Count];

            createMission(template, blankStatus, true);
        }

        private void handleReceivedMissionData(ActiveMissionPacketData[] activeMissionPacketDatas,
                                               CompletedMissionPacketData[] completedMissionPacketDatas) {
            // Before registering missions, clear out whatever is there.
            PlayerMissions playerMissions = charactersDataContainer.ActivePlayer.PlayerMissions;
            // Both lists are cleared first, so the packet replaces all local state and missions
            // missing from it are dropped.
            playerMissions.ClearActiveMissions();
            playerMissions.CompletedMissions.Clear();

            registerActiveMissions(activeMissionPacketDatas);
            registerCompletedMissions(completedMissionPacketDatas);

            // Raised once, after both lists are rebuilt, not once per mission.
            if (OnUpdateMissionCacheEvent != null) {
                OnUpdateMissionCacheEvent();
            }

            // Hooked on the first data packet, to the container's level-up event, which follows
            // whichever player is active.
            if (!attachedLevelUpListener) {
                attachedLevelUpListener = true;
                charactersDataContainer.OnPlayerLeveledUp += onLeveledUp;
            }
        }

        private void registerActiveMissions(ICollection<ActiveMissionPacketData> activeMissionPacketDatas) {
            foreach (ActiveMissionPacketData activeMissionPacketData in activeMissionPacketDatas) {
                // Each entry becomes a Mission through createMission and keeps the New flag sent
                // by the server.
                addActiveMission(activeMissionPacketData.MissionId, activeMissionPacketData.Status, activeMissionPacketData.New);
            }

            Debug.Log("Received " + activeMissionPacketDatas.Count + " active missions");
        }

        private void registerCompletedMissions(ICollection<CompletedMissionPacketData> completedMissionPacketDatas) {
            foreach (CompletedMissionPacketData completedMissionPacketData in completedMissionPacketDatas) {
                addCompletedMission(completedMissionPacketData.MissionId, completedMissionPacketData.Completions);
            }

            Debug.Log("Received " + completedMissionPacketDatas.Count + " completed missions");
        }
    }
}
