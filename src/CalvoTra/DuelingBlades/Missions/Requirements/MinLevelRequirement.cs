/*
 * Passes when the player's level is at least the stored level, so a level 5 player passes a
 * requirement of 5.
 */
using CalvoTra.DuelingBlades.Player;

namespace CalvoTra.DuelingBlades.Missions.Requirements {
    public class MinLevelRequirement : Requirement {
        public readonly int level;

        public MinLevelRequirement(int level) {
            this.level = level;
        }

        public bool MeetsRequirement(GamePlayer player) {
            return player.PlayerCommonData.Level >= level;
        }
    }
}
