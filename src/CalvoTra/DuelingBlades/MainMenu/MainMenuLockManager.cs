/*
 * Decides which main-menu features are open based on the active player's level. Each check reads
 * the level from charactersDataContainer.ActivePlayer and compares it with a fixed threshold, and
 * a feature opens when the level is at or above its threshold. charactersDataContainer must be
 * assigned before any check runs. settingsService is never read here.
 */
using CalvoTra.DuelingBlades.Player.Settings;

namespace CalvoTra.DuelingBlades.MainMenu
{
    public class MainMenuLockManager
    {
        /// <summary>
        /// The thresholds are inclusive. For example, level 2 opens the class tree and trainer
        /// hall, level 3 adds blacksmith and friends, level 4 adds stats and item shop, and level 5
        /// opens the rest.
        /// </summary>
        public const int CLASS_TREE_UNLOCK_LEVEL = 2;
        public const int TRAINER_HALL_UNLOCK_LEVEL = 2;
        public const int BLACKSMITH_UNLOCK_LEVEL = 3;
        public const int FRIENDS_UNLOCK_LEVEL = 3;
        public const int STATS_UNLOCK_LEVEL = 4;
        public const int ITEM_SHOP_UNLOCK_LEVEL = 4;
        public const int RANKING_UNLOCK_LEVEL = 5;
        public const int PVP_UNLOCK_LEVEL = 5;
        public const int ENEMIES_UNLOCK_LEVEL = 5;
        /// <summary>
        /// Matches the highest threshold above, so no level past it opens anything new.
        /// </summary>
        private const int LAST_LEVEL_UNLOCKED_CONTENT = 5;

        public CharactersDataContainer charactersDataContainer;
        public SettingsService settingsService;

        public bool IsClassTreeUnlocked()
        {
            return charactersDataContainer.ActivePlayer.PlayerCommonData.Level >= CLASS_TREE_UNLOCK_LEVEL;
        }

        public bool IsTrainerHallUnlocked()
        {
            return charactersDataContainer.ActivePlayer.PlayerCommonData.Level >= TRAINER_HALL_UNLOCK_LEVEL;
        }

        public bool IsBlacksmithUnlocked()
        {
            return charactersDataContainer.ActivePlayer.PlayerCommonData.Level >= BLACKSMITH_UNLOCK_LEVEL;
        }

        public bool IsFriendsUnlocked()
        {
            return charactersDataContainer.ActivePlayer.PlayerCommonData.Level >= FRIENDS_UNLOCK_LEVEL;
        }

        public bool IsCharacterStatsUnlocked()
        {
            return charactersDataContainer.ActivePlayer.PlayerCommonData.Level >= STATS_UNLOCK_LEVEL;
        }

        public bool IsItemShopUnlocked()
        {
            return charactersDataContainer.ActivePlayer.PlayerCommonData.Level >= ITEM_SHOP_UNLOCK_LEVEL;
        }

        public bool IsRankingUnlocked()
        {
            return charactersDataContainer.ActivePlayer.PlayerCommonData.Level >= RANKING_UNLOCK_LEVEL;
        }

        public bool IsPvpUnlocked()
        {
            return charactersDataContainer.ActivePlayer.PlayerCommonData.Level >= PVP_UNLOCK_LEVEL;
        }

        public bool IsEnemiesUnlocked()
        {
            return charactersDataContainer.ActivePlayer.PlayerCommonData.Level >= ENEMIES_UNLOCK_LEVEL;
        }

        /// <summary>
        /// The byte is widened to int for the comparison. For example, 5 gives true and 6 gives
        /// false.
        /// </summary>
        public bool HasNewUnlockedContent(byte level)
        {
            return level <= LAST_LEVEL_UNLOCKED_CONTENT;
        }
    }
}
