/*
 * Counts as met when the player's mission record returns true for this mission id and amount; both
 * values are fixed at construction and passed to HasCompletedMission unchanged.
 */
using CalvoTra.DuelingBlades.Player;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Missions.Requirements
{
    public class MissionCompletedRequirement : Requirement {
        private readonly int missionId;
        public readonly int amount;

        public MissionCompletedRequirement(int missionId, int amount) {
            this.missionId = missionId;
            this.amount = amount;
        }

        public bool MeetsRequirement(GamePlayer player) {
            return player.PlayerMissions.HasCompletedMission(missionId, amount);
        }
    }
}
