/*
 * Fans each analytics event out to every AnalyticsService registered with it, so callers log once
 * and all backends receive the call. Initialize reads the dbas settings, optionally hooks Unity's
 * log so errors become LogError events, has the subclass register its backends through
 * registerAnalyticsService, and only then sends LogStartup. The list of backends is the only state
 * shared between these steps: each Log method walks it in registration order, and until Initialize
 * has registered something every Log call does nothing.
 */
using CalvoTra.UnityCommons.Analytics;
using UnityEngine;
using System.Collections.Generic;


public abstract class AnalyticsServiceImpl : AnalyticsService
{
	/// <summary>
	/// Settings read by Initialize; it must be assigned before Initialize runs, since its fields
	/// are read without a null check.
	/// </summary>
	public DBAnalyticsSettings dbas;

	/// <summary>
	/// Runs from Initialize just before LogStartup, so backends added here through
	/// registerAnalyticsService receive the startup event.
	/// </summary>
	protected abstract void registerAnalyticsServices ();

	private static readonly string SAVED_LAST_PLAYED_KEY = "LAST_PLAYED";

	/// <summary>
	/// List.ForEach stops at the first backend that throws, so the exception reaches the caller and
	/// later backends miss that event.
	/// </summary>
	private readonly List<AnalyticsService> analyticsLoggers = new List<AnalyticsService> ();

	protected AnalyticsServiceImpl () {}

	public void Initialize () {

		// Nothing is registered when disabled, or in the editor unless LogInEditorMode is set, so
		// every Log call then has no backends to reach.
		if (dbas.Enabled) {

			if (dbas.LogInEditorMode || !Application.isEditor) {

				if(dbas.LogErrors) {
					// Installed before the backends are registered, so an error logged in between
					// is forwarded to an empty list and dropped.
					Application.RegisterLogCallback(HandleLog);
				}

				registerAnalyticsServices ();
				LogStartup ();
			}
		}
	}

	void HandleLog(string logMessage, string stackTrace, LogType logType) {

		// Only Error, Assert and Exception entries reach the backends; message and stack trace are
		// joined, so "Null ref" with "at Foo()" becomes "Null ref || at Foo()".
		if (logType != LogType.Log && logType != LogType.Warning) {
			LogError (logType, logMessage + " || "+ stackTrace);
		}
	}

	protected void registerAnalyticsService (AnalyticsService analyticsService) {
		// Duplicates are kept, so a backend added twice receives each event twice.
		analyticsLoggers.Add (analyticsService);
	}

	/// <summary>
	/// Public as well, so calling it again re-sends the startup event to every backend.
	/// </summary>
	public void LogStartup () {

		analyticsLoggers.ForEach(delegate(AnalyticsService a) {
			a.LogStartup();
		});
	}

	public void LogStartPlaySession(string platformType, int level) {

		analyticsLoggers.ForEach(delegate(AnalyticsService a) {
			a.LogStartPlaySession(platformType, level);
		});
	}

	public void LogError (LogType logType, string error) {

		analyticsLoggers.ForEach(delegate(AnalyticsService a) {
			a.LogError(logType, error);
		});
	}

	public void LogChatLobby () {

		analyticsLoggers.ForEach(delegate(AnalyticsService a) {
			a.LogChatLobby();
		});
	}

	public void LogTurnResult (string playerClass, string actionName, string hitResult) {

		analyticsLoggers.ForEach(delegate(AnalyticsService a) {
			a.LogTurnResult(playerClass, actionName, hitResult);
		});
	}

	public void LogClash (int score) {

		analyticsLoggers.ForEach(delegate(AnalyticsService a) {
			a.LogClash(score);
		});
	}

	public void LogMove (string levelName, Vector2 movePos) {

		analyticsLoggers.ForEach(delegate(AnalyticsService a) {
			a.LogMove(levelName, movePos);
		});
	}

	public void LogJoinBattlefield (string levelName) {

		analyticsLoggers.ForEach(delegate(AnalyticsService a) {
			a.LogJoinBattlefield(levelName);
		});
	}

	public void LogTutorialState (string tutorialName, string tutorailState, float tutorialDuration) {

		analyticsLoggers.ForEach(delegate(AnalyticsService a) {
			a.LogTutorialState(tutorialName, tutorailState, tutorialDuration);
		});
	}

	public void LogTotalTutorialState (int step) {

		analyticsLoggers.ForEach(delegate(AnalyticsService a) {
			a.LogTotalTutorialState(step);
		});
	}
	
	public void LogTotalTutorialCompleted () {

		analyticsLoggers.ForEach(delegate(AnalyticsService a) {
			a.LogTotalTutorialCompleted();
		});
	}

	public void LogItemPurchase (string type, string subType, string itemName, int currnetLevel, string currencyAlias, int currencyValue) {

		analyticsLoggers.ForEach(delegate(AnalyticsService a) {
			a.LogItemPurchase(type, subType, itemName, currnetLevel, currencyAlias, currencyValue);
		});
	}

	public void LogPremiumCurrencyPurchase (string premiumCurrencyName, string localCurrencyAlias, string currencyValue, int currentLevel, string playerClass) {

		analyticsLoggers.ForEach(delegate(AnalyticsService a) {
			a.LogPremiumCurrencyPurchase(premiumCurrencyName, localCurrencyAlias, currencyValue, currentLevel, playerClass);
		});
	}

	public void LogPurchaseSkill (string skillName, int level, int currencyValue) {

		analyticsLoggers.ForEach(delegate(AnalyticsService a) {
			a.LogPurchaseSkill(skillName, level, currencyValue);
		});
	}

	public void LogPveBattleResults (string gameType, string npcName, string gameResult, string playerClass, string remainingHealthPercent, float battleDuration) {

		analyticsLoggers.ForEach(delegate(AnalyticsService a) {
			a.LogPveBattleResults(gameType, npcName, gameResult, playerClass, remainingHealthPercent, battleDuration);
		});
	}

	public void LogPvpBattleResults (string gameType, string gameResult, string playerClass, string opponentClass, string remainingHealthPercent, float battleDuration) {

		analyticsLoggers.ForEach(delegate(AnalyticsService a) {
			a.LogPvpBattleResults(gameType, gameResult, playerClass, opponentClass, remainingHealthPercent, battleDuration);
		});
	}
	
	public void LogExitGameInfo (string sceneName, int playerLevel, int apAmount) {

		analyticsLoggers.ForEach(delegate(AnalyticsService a) {
			a.LogExitGameInfo(sceneName, playerLevel, apAmount);
		});
	}

	public void LogPurchaseStageInfo (string stageName) {

		analyticsLoggers.ForEach(delegate(AnalyticsService a) {
			a.LogPurchaseStageInfo(stageName);
		});
	}

	public void LogGiftAction (string giftAction) {

		analyticsLoggers.ForEach(delegate(AnalyticsService a) {
			a.LogGiftAction(giftAction);
		});
	}

	public void LogBattleStart (string battleType, int level, int apAmount) {

		analyticsLoggers.ForEach(delegate(AnalyticsService a) {
			a.LogBattleStart(battleType, level, apAmount);
		});
	}

	public void LogLeveledUp (int newLevel) {

		analyticsLoggers.ForEach(delegate(AnalyticsService a) {
			a.LogLeveledUp(newLevel);
		});
	}

	public void LogFriendPvpBattle () {

		analyticsLoggers.ForEach(delegate(AnalyticsService a) {
			a.LogFriendPvpBattle();
		});
	}

	public void LogSpinResult (string spinType, string itemRewardName, int playerLevel) {

		analyticsLoggers.ForEach(delegate(AnalyticsService a) {
			a.LogSpinResult(spinType, itemRewardName, playerLevel);
		});
	}
}
