using UnityEngine;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.MiniGames;
using CalvoTra.DuelingBlades.Tutorial.Combat.Actions;
using CalvoTra.Duelingblades.Network;

/**
 * Helper class for MiniGames (e.g. Tap the Number during Clash phase).
 * Controls starting the real game, getting the score from it and clearing it after the score has been consumed.
 */
public class MiniGameStarter : MonoBehaviour, MiniGameFinishedListener {
    /// <summary>
    /// Resolved once, when the component is constructed, so the service must be registered in the
    /// injector before this object is created.
    /// </summary>
    private IServerConnectionService serverConnection = DuelingBladesInjector.IServerConnectionService;

    public GameObject tapNumbersMiniGamePrefab;

    private GameObject tapNumbersGameObject;
    private TapNumbersMinigame game;
    
    /// <summary>
    /// Score sentinels: -1 means no game has run or its score was consumed, and -2 means a game is
    /// running and has not reported yet.
    /// </summary>
    public const int MINIGAME_SCORE_UNDEFINED = -1;
    public const int MINIGAME_SCORE_UNDEFINED_GAME_IN_PROGRESS = -2;

    private int score = MINIGAME_SCORE_UNDEFINED;

    public ClashEntity TutorialMinigameHandler;

    /**
     * Checks whether the mini game was completed.
     * If the game wasn't completed yet, the return value will be -2.
     */
    public int Score {
        get { return score; }
    }

    // Clash minigame

    private void StartClashMiniGame() {
        // remember that the game started
        score = MINIGAME_SCORE_UNDEFINED_GAME_IN_PROGRESS;

        // Each call creates a fresh game object, so ClearMiniGameState must run between games or
        // the earlier instance is left in the scene.
        tapNumbersGameObject = Instantiate(tapNumbersMiniGamePrefab) as GameObject;

        game = tapNumbersGameObject.GetComponent<TapNumbersMinigame>();
        game.StartGame(this);
    }

    /// <summary>
    /// In the tutorial the score is never stored here, so Score stays at -2 and IsClashInProgress
    /// keeps returning true until ClearMiniGameState runs.
    /// </summary>
    public void MiniGameCompleted(int score) {
        if (TutorialMinigameHandler != null) {
            // send score to tutorial Clash entity which will tell the server about it and perform any additional Clash logic (VFX etc.)
            TutorialMinigameHandler.HandleEndScore(score);
        } else { 
            this.score = score;
            serverConnection.SendClashGameScore(score);
        }
    }

    /// <summary>
    /// Resets Score to -1, which makes IsClashInProgress false again; call this once the score has
    /// been read.
    /// </summary>
    public void ClearMiniGameState() {
        game = null;
        // clear the MiniGame state
        score = MINIGAME_SCORE_UNDEFINED;
        // destroy the game GO
        Destroy(tapNumbersGameObject);
    }

    // HACK: Check whether local Clash minigame is in JustStarted or InProgress state
    public static bool IsClashInProgress {
        get {
            var battleFieldManager = GameObject.Find("BattleFieldManager");
            if (battleFieldManager != null) {
                var starter = battleFieldManager.GetComponentInChildren<MiniGameStarter>();
                if (starter != null) {
                    return starter.Score != MINIGAME_SCORE_UNDEFINED;
                }
            }
            return false;
        }
    }
}
