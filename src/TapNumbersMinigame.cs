using UnityEngine;
using System.Linq;
using CalvoTra.DuelingBlades.MiniGames;
using CalvoTra.UnityCommons.Util;


/**
 * Main controller for TapNumbers minigame.
 */
public class TapNumbersMinigame : MonoBehaviour {
    private static readonly string SCALING_RING_NAME = "Ring";
    private static readonly string TARGET_RING_NAME = "SmallRing";
    /// <summary>
    /// Not referenced in the code shown.
    /// </summary>
    private static float StartScale = 2;
    private static readonly string FSM_EVENT_FINISH = "click";
    private static readonly string FSM_VARIABLE_TIME = "numberTime";
    private static readonly string INITIAL_VARIABLE_SCALE = "initialScale";

    /// <summary>
    /// Each round lasts a random time between MinTime and MaxTime, and that value is passed to the
    /// number's FSM.
    /// </summary>
    public float MinTime;       // minimum time for number to be clickable
    public float MaxTime;       // maximum time for number to be clickable

    public Material[] NumberMaterials;  // materials with numbers rendered to textures (1 material = 1 round)
    public GameObject TabNumberPrefab;  // prefab used to create a number
    public GameObject[] Locations;      // locations (positions) for numbers to appear at

    /// <summary>
    /// Holds one instance per location in shuffled order; instance i sits at
    /// Locations[numbersOrder[i]].
    /// </summary>
    private GameObject[] NumberObjectInstances;  /* number objects to appear on stage, placed on Locations (positions),
                                                  * e.g. NumberObjectInstance_ID is placed at Locations[ID].transform.position */
    
    public LayerMask numberLayerMask;   // mask used for checking which number has been tapped 
    private MiniGameFinishedListener gameFinishedListener;      // listener to be called when minigame is completed

    private bool gameStarted;       // whether the game is in progress
    private int[] numbersOrder;     // which numbers to use and which order
    
    private int round;              // current minigame round (0-indexed)
    private float roundTime = 0;     // how many seconds passed for a current round
    private float time;             // time for a current round (in seconds) - random

    private int score;               // total score for the minigame, sum of scores of all rounds 
    
    private PlayMakerFSM playMakerFSM;      // FSM responsible for this round logic
    private GameObject NumberObject;          // number on the stage for this round
    /// <summary>
    /// Holds only the instances that have been activated, one per round, and these are what
    /// DestroyElements removes.
    /// </summary>
    private GameObject[] NumberObjects;      // all numbers used in the game   

    private TapNumbersRingController ringController;    // number ring controller for this round's number
    private Transform scalingRing;          // number ring (growing or shrinking) for this round
    private float targetRingScale;          // final scale for the _scalingRing
    private Camera clashCamera;             // camera used for Raycasting on number click

    private bool ringClicked;               // whether the ring has been clicked in this round

    /// <summary>
    /// Destroys the objects from the previous run first; the scene must contain
    /// "ClashCamera(Clone)" for the raycasts to work.
    /// </summary>
    public void StartGame(MiniGameFinishedListener gameFinishedListener) {
        CleanAfterGame();

        this.gameFinishedListener = gameFinishedListener;
        this.clashCamera = GameObject.Find("ClashCamera(Clone)").GetComponent<Camera>();

        PrepareGame();

        // StartRound indexes NumberObjectInstances by round, so NumberMaterials.Length must not
        // exceed Locations.Length.
        StartRound();

        gameStarted = true;
    }

    // Invoked when player touches the ring
    public void ClickedOnRing() {
        ringClicked = true;
        FinishRound();
    }

    private void Update() {
        if (!gameStarted) return;
        // A timeout ends the round with ringClicked false, so it scores 0.
        if (roundTime >= time) {
            roundTime = time;
            FinishRound();
        }

        // Time accumulates after the timeout check, so a new round starts counting on the next
        // frame.
        roundTime += Time.deltaTime;

        // check whether the tapped number is currently shown
        CheckTappedNumber();
    }

    /// <summary>
    /// Only touches in their Began phase count, so holding a finger down does not tap again.
    /// </summary>
    private void CheckTappedNumber() {
        RaycastHit hit;
        foreach (Touch t in from t in Input.touches where t.phase == TouchPhase.Began select t) {
            Ray ray = clashCamera.ScreenPointToRay(t.position);

            if (Physics.Raycast(ray, out hit, Mathf.Infinity, numberLayerMask.value)) {
                // Only colliders parented to the current number count as a hit; a tap on another
                // round's ring is ignored.
                if (hit.transform.parent != null) {   // hit ring
                    if (hit.transform.parent == NumberObject.transform) {   // hit the currently displayed number's ring
                        ringClicked = true;
                        FinishRound();
                    }
                }
            }
        }
    }

    public void CleanAfterGame() {
        DestroyElements();
    }


    /**
     * Destroy all minigame elements
     */
    private void DestroyElements() {
        // Nothing has been created before the first game.
        if (NumberObjects == null)
            return;

        // destroy all TabNumbers prefabs
        foreach (var numberObject in NumberObjects) {
            // Instances that never became active are only in NumberObjectInstances, so this loop
            // does not destroy them.
            Destroy(numberObject);
        }
    }

    private void PrepareGame() {
        // Starts at -1 because StartRound increments the round before it uses it.
        round = -1;
        score = 0;

        // Gives a random permutation of 0..Locations.Length-1, so no location is used twice.
        numbersOrder = NumberUtils.Shuffle(NumberUtils.IntsArray(Locations.Length));
        NumberObjectInstances = new GameObject[numbersOrder.Length];
        
        for (int i = 0; i < numbersOrder.Length; ++i) {
            GameObject location = Locations[numbersOrder[i]];
            GameObject numObj = (GameObject)Instantiate(TabNumberPrefab,
                    location.transform.position, location.transform.rotation);
            numObj.transform.localScale = transform.localScale;
            numObj.transform.parent = transform;

            // Instances stay hidden until their round activates them.
            numObj.SetActiveRecursively(false);
            NumberObjectInstances[i] = numObj;
        }

        // Sized by the number of rounds, not the number of locations.
        NumberObjects = new GameObject[NumberMaterials.Length];
    }

    /**
     * Finish round, clean shown number.
     */
    private void FinishRound() {
        // Computed before anything else because the score reads the ring scale as it is at this
        // moment.
        int roundScore;
        if (ringClicked) {
            roundScore = calculateScoreForRound();
        } else {
            roundScore = 0;
        }

        // ringController is never assigned in this class, so this branch only runs if something
        // outside sets it.
        if (ringController != null) {
            Destroy(ringController);
            ringController = null;
        }

        NumberObject.transform.FindChild("ResultNumber").GetComponent<TextMesh>().text = roundScore + "";
        score += roundScore;
        
        if (ringClicked) {
            // The "click" event goes only to the FSM of a number that was tapped; a number that
            // timed out gets none.
            ExecuteAction(FSM_EVENT_FINISH);
        }
        
        // Must be reset before the next round starts, or that round would be scored as tapped.
        ringClicked = false;

        if (HasMoreRounds()) {
            StartRound();
        } else {
            FinishGame();
        }
    }

    /**
     * Start next round, prepare the number objects.
     */
    private void StartRound() {
        round++;

        // Prepare the ring size
        PrepareNumber(round);

        // randomize the time
        time = Random.RandomRange(MinTime, MaxTime);

        // assign the time to the FSM
        playMakerFSM.Fsm.GetFsmFloat(FSM_VARIABLE_TIME).Value = time;

        roundTime = 0;
    }

    /**
     * Calculate the result score for a given round.
     */
    private int calculateScoreForRound() {
        // Uses only the x scale, which assumes the ring scales uniformly.
        float currentRingScale = scalingRing.localScale.x;
        // 100 minus the relative error as a percentage, e.g. scale 0.9 against target 1.0 gives
        // 90; a ratio of 2 or more gives 0 or a negative score.
        float score = 1 - Mathf.Abs(currentRingScale / targetRingScale - 1);
        score *= 100;

        return Mathf.RoundToInt(score);
    }

    /**
     * Finish the game, notify the listener.
     */
    private void FinishGame() {
        // The listener gets the sum of all round scores; gameStarted is cleared afterwards, so the
        // listener may start a new game, which will then be marked as not running.
        gameFinishedListener.MiniGameCompleted(score);
        gameStarted = false;
    }

    /**
     * Check whether current round number is smaller than maximum
     */
    private bool HasMoreRounds() {
        // Round is 0-indexed, so with 3 materials the rounds are 0, 1 and 2.
        return round < NumberMaterials.Length - 1;
    }

    /// <summary>
    /// The number prefab must have the children "OrderNumber", "Ring", "SmallRing" and
    /// "ResultNumber" and a PlayMakerFSM, or a lookup returns null.
    /// </summary>
    private void PrepareNumber(int round) {
        NumberObject = NumberObjectInstances[round];
        NumberObject.SetActiveRecursively(true);
        NumberObjects[round] = NumberObject;

        // Set number on the ring
        NumberObject.transform.FindChild("OrderNumber").GetComponent<MeshRenderer>().material = NumberMaterials[round];

        // Get the playmaker FSM
        playMakerFSM = NumberObject.GetComponent<PlayMakerFSM>();

        // Get the scaling ring
        scalingRing = NumberObject.transform.FindChild(SCALING_RING_NAME).transform;

        // Get the target ring and its size
        Transform targetRing = NumberObject.transform.FindChild(TARGET_RING_NAME).transform;
        targetRingScale = targetRing.localScale.x;
    }

    public void ExecuteAction(string fsmEvent) {
        playMakerFSM.Fsm.Event(fsmEvent);
    }
}

/**
 *  Dummy class for calling minigame when pressing on number
 */
public class TapNumbersRingController : MonoBehaviour {
    /// <summary>
    /// Nothing in the code shown assigns MiniGame, so a click does nothing until it is set.
    /// </summary>
    internal TapNumbersMinigame MiniGame;

    /// <summary>
    /// OnMouseDown needs a collider on this object.
    /// </summary>
    private void OnMouseDown() {
        if (MiniGame != null)
            MiniGame.ClickedOnRing();
    }
}
