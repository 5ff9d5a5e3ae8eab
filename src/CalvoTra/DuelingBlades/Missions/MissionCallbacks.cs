using CalvoTra.DuelingBlades.Missions.PacketData;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;

namespace CalvoTra.DuelingBlades.Missions {
    /// <summary>
    /// Contains all broadcasts the client listens to regarding the missions system
    /// </summary>
    public class MissionCallbacks {
        /// <summary>
        /// Status holds one byte per objective; index 0 is the objective with id 1.
        /// </summary>
        public delegate void UpdateMissionEvent(int missionId, byte[] status);
        public delegate void CompleteMissionEvent(int missionId, byte completions);
        public delegate void ReceivedMissionDataEvent(ActiveMissionPacketData[] activeMissionPacketdatas,
                                                      CompletedMissionPacketData[] completedMissionPacketDatas);

        public event UpdateMissionEvent OnUpdateMission;
        public event CompleteMissionEvent OnCompleteMission;
        public event ReceivedMissionDataEvent OnReceivedMissionData;
        
        // Broadcast an event notifying a listener (the mission services) of updates to a mission
        public void BroadcastUpdateMission(int missionId, byte[] status) {
            if (OnUpdateMission != null) {
                OnUpdateMission(missionId, status);
            }
        }

        // Broadcast an event notifying the missions services of a completed mission
        public void BroadcastCompletedMission(int missionId, byte completions) {
            if (OnCompleteMission != null) {
                OnCompleteMission(missionId, completions);
            }
        }
        
        /// <summary>
        /// Delivers the full mission list from the server; the receiver replaces all local mission
        /// state with it.
        /// </summary>
        public void ReceivedMissionData(ActiveMissionPacketData[] activeMissionPacketdatas,
                CompletedMissionPacketData[] completedMissionPacketDatas) {
            if (OnReceivedMissionData != null) {
                OnReceivedMissionData(activeMissionPacketdatas, completedMissionPacketDatas);
            }
        }
    }
}
