/*
 * Tracks active missions keyed by template id and completion records keyed by mission id. Adding,
 * removing and clearing active missions each call the global ActiveMissionsChanged notification,
 * so listeners refresh after every change. CompletedMissions is a public dictionary that is edited
 * without any notification.
 */
using System.Collections;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Missions;
using System.Linq;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Player
{
    public class PlayerMissions
    {
        /// <summary>
        /// Keyed by MissionTemplate.Id, so adding a mission whose id is already present replaces
        /// the existing one.
        /// </summary>
        private Dictionary<int, Mission> activeMissions = new Dictionary<int, Mission>();
        public Dictionary<int, CompletedMission> CompletedMissions = new Dictionary<int, CompletedMission>();

        public int ActiveMissionsCount
        {
            get { return activeMissions.Count; }
        }

        public List<Mission> GetActiveMissions()
        {
            return activeMissions.Values.ToList();
        }

        public IEnumerable<Mission> GetNewMissions()
        {
            // Lazy: the filter runs only when the result is enumerated, so it reflects later
            // changes, and changing the map during that enumeration throws.
            return activeMissions.Values.Where(m => m.NewMission);
        }

        public bool HasActiveMission(int missionId)
        {
            return activeMissions.ContainsKey(missionId);
        }

        public Mission GetActiveMission(int missionId)
        {
            // Throws KeyNotFoundException when the mission is absent; HasActiveMission checks
            // first.
            return activeMissions[missionId];
        }

        public void ClearActiveMissions()
        {
            activeMissions.Clear();
            ActiveMissionsChanged();
        }

        public void AddActiveMission(Mission mission)
        {
            activeMissions[mission.MissionTemplate.Id] = mission;
            ActiveMissionsChanged();
        }

        public void RemoveActiveMission(int missionId)
        {
            activeMissions.Remove(missionId);
            ActiveMissionsChanged();
        }

        public bool HasCompletedMission(int missionId, int amount)
        {
            // Exact match only: a mission completed 3 times gives false for amount 2.
            return CompletedMissions.ContainsKey(missionId) && CompletedMissions[missionId].Completions == amount;
        }

        public int GetNewMissionCount()
        {
            var newMissionCount = 0;
            foreach (var mission in activeMissions.Values)
            {
                if (mission.NewMission)
                {
                    newMissionCount++;
                }
            }
            return newMissionCount;
        }

        public Mission GetFirstActiveMission(List<int> relatedMissionIds)
        {
            // The caller's list order decides the result: for ids [7, 4] with both active, mission
            // 7 is returned. An empty list or no match gives null.
            foreach (var missionId in relatedMissionIds)
            {
                if (activeMissions.ContainsKey(missionId))
                {
                    return activeMissions[missionId];
                }
            }
            return null;
        }

        public bool HasNewMissions()
        {
            return GetNewMissionCount() > 0;
        }

        void ActiveMissionsChanged()
        {
            GlobalEventManager.ActiveMissionsChanged();
        }
    }
}
