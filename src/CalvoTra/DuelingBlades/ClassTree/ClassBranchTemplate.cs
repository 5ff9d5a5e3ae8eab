using System.Collections.Generic;
using CalvoTra.DuelingBlades.Player;

namespace CalvoTra.DuelingBlades.ClassTree {

    public class ClassBranchTemplate {
        /// <summary>
        /// The initializer is replaced by the constructor argument.
        /// </summary>
        public readonly Dictionary<int, PlayerStatType> PlayerStats = new Dictionary<int, PlayerStatType>();
        public readonly PlayerClass PlayerClass;

        public ClassBranchTemplate(PlayerClass playerClass, Dictionary<int, PlayerStatType> playerStats) {
            PlayerClass = playerClass;
            PlayerStats = playerStats;
        }

        public int MaxUpgrade {
            // Classes other than NOVICE allow one level beyond the stat entries. For example, 3
            // stats gives 4, or 3 for NOVICE.
            get { return PlayerClass == PlayerClass.NOVICE ? PlayerStats.Count : PlayerStats.Count + 1; }
        }
    }

}
