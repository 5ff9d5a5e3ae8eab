/*
 * On-screen starter for the tap-numbers minigame: an OnGUI button starts the game on the object
 * named TapNumbers, and MiniGameCompleted records the last and best scores that are shown between
 * runs.
 */
using UnityEngine;
using CalvoTra.DuelingBlades.MiniGames;

public class TapNumbersGameStart : MonoBehaviour, MiniGameFinishedListener {

    private TapNumbersMinigame game;
    private bool gameStarted;

    private int bestScore;   // best score so far
    private int lastScore;  // score for last (finished) run
    private bool beatRecord;    // whether the score for last run was the best

    private void Start() {
        game = GameObject.Find("TapNumbers").GetComponent<TapNumbersMinigame>();
    }

    private void OnGUI() {
        if (!gameStarted) {
            if (GUI.Button(new Rect(330, 260, 100, 30), "Start Game")) {
                gameStarted = true;
                game.StartGame(this);
            }

            // A score of 0 is shown as dashes, so a run that scored zero looks the same as no run
            // at all.
            GUI.Label(new Rect(320, 160, 200, 20), "Best score: " + (bestScore == 0 ? "------ " : bestScore.ToString()));
            GUI.Label(new Rect(320, 180, 200, 20), "Last score: " + (lastScore == 0 ? "------ " : lastScore.ToString()));
            if (lastScore > 0) {
                string message = beatRecord ? "You beat your record, bravo! Try to get even better." : "Not this time, sorry. But hey, why don't you try once again";
                GUI.Label(new Rect(230, 220, 400, 50), message);
            }
        }
    }

    public void MiniGameCompleted(int score) {
        lastScore = score;

        // Only a strictly higher score sets the record; tying the best, such as 80 after 80,
        // counts as not beaten.
        if (lastScore > bestScore) {
            bestScore = lastScore;
            beatRecord = true;
        }
        else {
            beatRecord = false;
        }
        
        gameStarted = false;
    }

}
