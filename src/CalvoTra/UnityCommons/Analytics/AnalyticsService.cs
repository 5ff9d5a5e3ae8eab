/*
 * Records gameplay events for analytics: startup, play sessions, errors, chat, turns, clashes,
 * moves, tutorial progress, purchases, battle results, level-ups, exits and slot machine spins.
 * Each event is one call. Its details travel as plain strings, ints, floats or Unity types, so
 * callers convert enums and classes to text first.
 */
using UnityEngine;

namespace CalvoTra.UnityCommons.Analytics
{
	public interface AnalyticsService {
		void LogStartup ();
		void LogStartPlaySession (string platformType, int level);
		void LogError (LogType logType, string error);
		void LogChatLobby ();
		void LogTurnResult (string playerClass, string actionName, string hitResult);
		void LogClash (int score);
		void LogMove (string levelName, Vector2 movePos);
		void LogJoinBattlefield (string levelName);
		void LogTutorialState (string tutorialName, string tutorailState, float tutorialDuration);
		void LogTotalTutorialState (int step);
		void LogTotalTutorialCompleted ();
		void LogItemPurchase (string type, string subType, string itemName, int currentLevel, string currencyAlias, int currencyValue);
		void LogPremiumCurrencyPurchase (string premiumCurrencyName, string localCurrencyAlias, string currencyValue, int currentLevel, string playerClass);
		void LogPurchaseSkill (string skillName, int level, int currencyValue);
		/// <summary>
		/// The remaining health percent is a string here, so callers format it before logging. The
		/// battle duration stays a float.
		/// </summary>
		void LogPveBattleResults (string gameType, string npcName, string gameResult, string playerClass, string remainingHealthPercent, float battleDuration);
		void LogPvpBattleResults (string gameType, string gameResult, string playerClass, string opponentClass, string remainingHealthPercent, float battleDuration);
		void LogExitGameInfo (string sceneName, int playerLevel, int apAmount);
		void LogPurchaseStageInfo (string stageName);
		void LogGiftAction (string giftAction);
		void LogBattleStart (string battleType, int level, int apAmount);
		void LogLeveledUp (int newLevel);
		void LogFriendPvpBattle ();
		void LogSpinResult (string spinType, string itemRewardName, int playerLevel);
	}
}
