using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.Challengers;
using CalvoTra.DuelingBlades.GUIUtility;
using System;
using UnityEngine;
using System.Linq;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Npc;

/// <summary>
/// Shows the cross-sell overlay on return to the main menu after at least one battle, once the
/// first boss was fought and enough minutes have passed. Both facts persist in PlayerPrefs.
/// </summary>
public class SWavesAdManager : MonoBehaviour 
{
    private const byte FirstBossNpcId = 4;

    private const string LastShownAdSavedKey = "LAST_TIME_SHOWED_AD";
    private const string RequiredFoughtNpcSavedKey = "REQUIRED_FOUGHT_NPC_KEY";

    /// <summary>
    /// How many minutes between ads will be shown
    /// </summary>
    public int ShowAdEverMinutes = 1;

    private int battleCount;

    private int lastNpcFoughtId;
    private GUIStateService guiStateManager = DuelingBladesInjector.GUIStateService;
    private ChallengersManager challengersManager = DuelingBladesInjector.ChallengersManager;
    private BattleField battleField = DuelingBladesInjector.BattleField;

    private GUIType lastGuiType;

	// Use this for initialization
	void Start ()
	{
        guiStateManager.OnGUIUpdated += OnMenuChanged;
	}

    /// <summary>
    /// lastGuiType is updated after the switch so OnEnteredMainMenu still sees the previous screen.
    /// </summary>
    private void OnMenuChanged(GUIType newGuiType)
    {
        switch (newGuiType)
        {
            case GUIType.Battle:
                 battleCount++;
                break;
            case GUIType.MainMenu:
                OnEnteredMainMenu();
                break;
        }
        lastGuiType = newGuiType;
    }

    private void OnEnteredMainMenu()
    {
        // Only a direct Battle to MainMenu change records which NPC was fought.
        if (lastGuiType == GUIType.Battle)
        {
            UpdateBattleInfo();
        }

        CheckShowAd();
    }

    /// <summary>
    /// Checks if the boss has been unlocked
    /// </summary>
    private void UpdateBattleInfo()
    {
        //      We only want to check if it hasn't happened already.
        if (!HasFoughtRequiredNpc())
        {
            GameNpc npc = battleField.Creatures.OfType<GameNpc>().FirstOrDefault();
            // With no NPC on the field the id falls back to 0, which never matches FirstBossNpcId.
            lastNpcFoughtId = npc != null ? npc.Template.Id : 0;

            Debug.Log("Checking Last NPC Fought ID: " + lastNpcFoughtId);
            if (lastNpcFoughtId == FirstBossNpcId)
            {
                // Only the key's presence is checked later; the stored value is never read.
                PlayerPrefs.SetInt(RequiredFoughtNpcSavedKey, 1);
            }
        }
    }

    #region Show Ad Checks

    private void CheckShowAd()
    {
        bool foughtRequiredNpc = HasFoughtRequiredNpc();

        Debug.Log("[6W AD MANAGER] Checking To Show Ad : " + battleCount + " challenger unlocked : " + foughtRequiredNpc);
        // battleCount counts battle screens entered since the last main-menu check, because it is
        // reset below either way.
        if (battleCount > 0 && foughtRequiredNpc && MeetsTimeRequirements())
        {
            SWavesUnity.Instance.ShowCrossSellOverlay();
            // Ticks are stored as a string because PlayerPrefs has no long setter;
            // MeetsTimeRequirements parses them back.
            PlayerPrefs.SetString(LastShownAdSavedKey, DateTime.Now.Ticks.ToString());
        }
        else
        {
            Debug.Log("[6W AD MANAGER] Did not meet requirements to show ad!");
        }

        //      Clear out the battle count after
        battleCount = 0;
    }

    /// <summary>
    /// Checks if the player has fought the required Npc
    /// </summary>
    private bool HasFoughtRequiredNpc()
    {
        return PlayerPrefs.HasKey(RequiredFoughtNpcSavedKey);
    }

    /// <summary>
    /// Checks the last time it was shown and sees if enough time has passed since then.
    /// </summary>
    private bool MeetsTimeRequirements()
    {
        bool timeRequirementMet = true; //by default the time requirement is met.

        if (PlayerPrefs.HasKey(LastShownAdSavedKey))
        {
            long previousTicks = Int64.Parse(PlayerPrefs.GetString(LastShownAdSavedKey));

            // Example: with ShowAdEverMinutes = 1, a showing 90 seconds ago gives 1.5 minutes and
            // passes; 30 seconds ago gives 0.5 and fails.
            TimeSpan timeDifference = DateTime.Now - new DateTime(previousTicks);
            Debug.Log("[6W AD MANAGER] Previous time exists! Time difference: " + timeDifference.TotalMinutes);
            //if the time difference is more than the time we want to wait.
            timeRequirementMet = timeDifference.TotalMinutes >= ShowAdEverMinutes;
        }

        return timeRequirementMet;
    }

    #endregion
}
