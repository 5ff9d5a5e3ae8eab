using CalvoTra.UnityCommons.Analytics;
using UnityEngine;

/// <summary>
/// The game's analytics. No service reports from the start; Kongregate's statistics join once
/// the Kongregate page has loaded its API.
/// </summary>
public class DuelingBladesAnalyticsService : AnalyticsServiceImpl
{
	/// <summary>
	/// Set by the injector; the Kongregate statistics read the active player's totals from it.
	/// </summary>
	public CharactersDataContainer CharactersDataContainer { get; set; }

	protected override void registerAnalyticsServices () {
	}

	/// <summary>
	/// Called by the web starter once the Kongregate API has loaded. The service is added only
	/// where Initialize registers services.
	/// </summary>
	public void RegisterKongregateAnalytics () {

		if (dbas.Enabled && (dbas.LogInEditorMode || !Application.isEditor)) {
			registerAnalyticsService (new KongregateAnalyticsService (this));
		}
	}

	/// <summary>
	/// Submits the player's level and ranked wins to Kongregate's statistics through the page.
	/// </summary>
	private class KongregateAnalyticsService : AnayticsServiceAdapter {

		private readonly DuelingBladesAnalyticsService analyticsService;

		public KongregateAnalyticsService (DuelingBladesAnalyticsService analyticsService) {
			this.analyticsService = analyticsService;
		}

		public override void LogStartPlaySession (string platformType, int level) {
			Submit ("Level", level);
		}

		public override void LogLeveledUp (int newLevel) {
			Submit ("Level", newLevel);
		}

		/// <summary>
		/// The battle's result has already been counted in the active player's battle stats.
		/// </summary>
		public override void LogPvpBattleResults (string gameType, string gameResult, string playerClass, string opponentClass, string remainingHealthPercent, float battleDuration) {
			Submit ("Wins", analyticsService.CharactersDataContainer.ActivePlayer.BattleStats.Wins);
		}

		private static void Submit (string statName, int value) {
			Application.ExternalEval ("kongregate.stats.submit('" + statName + "'," + value + ");");
		}
	}
}
