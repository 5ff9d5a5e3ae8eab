/*
 * Gives every AnalyticsService event an empty body, so a backend can derive from it and override
 * only the events it records; any event it leaves alone is accepted and ignored.
 */
using UnityEngine;

namespace CalvoTra.UnityCommons.Analytics {
    /// <summary>
    /// Has no fields and no constructor logic; each method returns at once.
    /// </summary>
    public class AnayticsServiceAdapter:AnalyticsService {


        public virtual void LogStartup () {}

        public virtual void LogStartPlaySession (string platformType, int level) {}

        public virtual void LogError (LogType logType, string error) {}

        public virtual void LogChatLobby () {}
        
        public virtual void LogTurnResult (string playerClass, string actionName, string hitResult) {}
        
        public virtual void LogClash (int score) {}

        public virtual void LogMove (string levelName, Vector2 movePos) {}

        public virtual void LogJoinBattlefield (string levelName) {}

        public virtual void LogTutorialState (string tutorialName, string tutorailState, float tutorialDuration) {}
        
        public virtual void LogTotalTutorialState (int step) {}
        
        public virtual void LogTotalTutorialCompleted () {}

        public virtual void LogItemPurchase (string type, string subType, string itemName, int currentLevel, string currencyAlias, int currencyValue) {}

        public virtual void LogPremiumCurrencyPurchase (string premiumCurrencyName, string localCurrencyAlias, string currencyValue, int currentLevel, string playerClass) {}

		/// <summary>
		/// Unlike the other methods this one is not virtual: a subclass cannot override it, and a
		/// same-named method there only hides it, so calls made through AnalyticsService still
		/// reach this empty body unless the subclass lists AnalyticsService among its own bases
		/// again.
		/// </summary>
		public void LogPurchaseSkill (string skillName, int level, int currencyValue) {}

        public virtual void LogPveBattleResults (string gameType, string npcName, string gameResult, string playerClass, string remainingHealthPercent, float battleDuration) {}

        public virtual void LogPvpBattleResults (string gameType, string gameResult, string playerClass, string opponentClass, string remainingHealthPercent, float battleDuration) {}
        
        public virtual void LogExitGameInfo (string sceneName, int playerLevel, int apAmount) {}

        public virtual void LogPurchaseStageInfo (string stageName) {}

        public virtual void LogGiftAction (string giftAction) {}

        public virtual void LogBattleStart (string battleType, int level, int apAmount) {}

        public virtual void LogLeveledUp (int newLevel) {}

        public virtual void LogFriendPvpBattle () {}

        public virtual void LogSpinResult (string spinType, string itemRewardName, int playerLevel) {}

    }
}
