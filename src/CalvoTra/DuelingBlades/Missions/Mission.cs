/*
 * Holds one running mission: its template, its objectives keyed by objective id, and whether it is
 * still marked new. GetPercentComplete averages each objective's progress fraction, UnsetNew
 * clears the flag and raises the global active-missions-changed event, and UpdateObjective
 * overwrites one objective's success count.
 */
using System.Collections.Generic;

namespace CalvoTra.DuelingBlades.Missions {
    public class Mission {
        private static readonly byte FIRST_OBJECTIVE_ID = 1;
        public readonly MissionTemplate MissionTemplate;
        public readonly Dictionary<byte, Objective> Objectives;

        private bool newMission;

        public Mission(MissionTemplate missionTemplate, Dictionary<byte, Objective> objectives, bool newMission) {
            this.MissionTemplate = missionTemplate;
            this.Objectives = objectives;
            this.newMission = newMission;
        }

        public bool NewMission {
            get {
                return newMission;
            }
        }

        public float GetPercentComplete() {
            float value = 0;
            foreach (Objective objective in Objectives.Values) {
                value += objective.SuccessCount / (float) objective.ObjectiveTemplate.Completions;
            }
            // Averages the fractions: objectives at 1 of 2 and 3 of 3 give (0.5 + 1.0) / 2 = 0.75.
            return value / Objectives.Count;
        }

        public void UnsetNew() {
            newMission = false;
            GlobalEventManager.ActiveMissionsChanged();
        }

        public bool IsSingleObjectiveMission {
            get {
                // Looks up key FIRST_OBJECTIVE_ID (1), so a lone objective stored under another id
                // fails this lookup.
                return Objectives.Count == 1 && Objectives[FIRST_OBJECTIVE_ID].ObjectiveTemplate.Completions == 1;
            }
        }

        public void UpdateObjective(byte objectiveId, byte status) {
            Objectives[objectiveId].SuccessCount = status;
        }
    }
}
