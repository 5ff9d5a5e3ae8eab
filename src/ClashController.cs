/*
 * Connects the battle room's clash callbacks to a PlayMaker state machine on the same GameObject.
 * Start subscribes the handlers and OnDestroy removes them. Each handler copies its arguments into
 * named FSM variables and then fires the matching FSM event, so the FSM must define every variable
 * and event name listed in the constants below.
 */
using UnityEngine;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.Injection;

public class ClashController : MonoBehaviour {
	
	private static string FSM_EVENT_START_CLASH = "StartClashSequence";
	private static string FSM_VAR_PLAYER_1_WON = "player1Won";
	private static string FSM_VAR_PLAYER_2_WON = "player2Won";
	private static string FSM_VAR_PLAYER_1_SCORE = "player1Score";
	private static string FSM_VAR_PLAYER_2_SCORE = "player2Score";
	private static string FSM_EVENT_FINISH = "GoMiniGameFinished";
	private static string FSM_EVENT_FORCE_FINISH = "FORCE_CLEAN_CLASH_GAME";
	
	public PlayMakerFSM fsm;
	
	private BattleRoomCallbacks battleRoomCallbacks = DuelingBladesInjector.BattleRoomCallbacks;

	// Use this for initialization
	void Start () {
		// Replaces any value assigned in the inspector, so the PlayMakerFSM has to be on this same
		// GameObject.
		fsm = gameObject.GetComponent<PlayMakerFSM>();
		
		battleRoomCallbacks.OnStartClashMiniGame += StartClash;
		battleRoomCallbacks.OnEndClash += EndClash;
		battleRoomCallbacks.OnForceEndClash += ForceEndClash;
	}
	
	void OnDestroy(){
		battleRoomCallbacks.OnStartClashMiniGame -= StartClash;
		battleRoomCallbacks.OnEndClash -= EndClash;
		battleRoomCallbacks.OnForceEndClash -= ForceEndClash;
	}
	
	/// <summary>
	/// The active player is bound to the FSM's "player1" slot and the opponent to "player2".
	/// EndClash uses the same order for its won and score variables.
	/// </summary>
	public void StartClash(GameObject activePlayer, GameObject oponent){
		fsm.Fsm.GetFsmGameObject("player1").Value = activePlayer;
		fsm.Fsm.GetFsmGameObject("player2").Value = oponent;
		fsm.Fsm.Event(FSM_EVENT_START_CLASH);
	}
	
	public void EndClash(bool activePlayerWon, bool oponentWon, int playerScore, int oponentScore){
		fsm.Fsm.GetFsmBool(FSM_VAR_PLAYER_1_WON).Value = activePlayerWon;
		fsm.Fsm.GetFsmBool(FSM_VAR_PLAYER_2_WON).Value = oponentWon;
		fsm.Fsm.GetFsmInt(FSM_VAR_PLAYER_1_SCORE).Value = playerScore;
		fsm.Fsm.GetFsmInt(FSM_VAR_PLAYER_2_SCORE).Value = oponentScore;
		
		// The results are written before the finish event is fired, so the FSM can read them while
		// it handles that event.
		fsm.Fsm.Event(FSM_EVENT_FINISH);
	}
	
	public void ForceEndClash(){
		fsm.Fsm.Event(FSM_EVENT_FORCE_FINISH);
	}
}
