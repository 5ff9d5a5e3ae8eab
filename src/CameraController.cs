/*
 * Drives the battle camera. Start collects the parent's SmoothMove, the DollyZoom, and the view
 * targets and midpoint object from CameraControllerMappings. Init finds the PlayMakerFSM on the
 * object named CameraController; the setters, view switches and Cleanup all use it, so Init must
 * run first. Each frame the midpoint object receives the two fighters' transforms, and
 * UpdateDynamicCamera steers SmoothMove and DollyZoom between a high view while the local player's
 * PlayerControlGUI is enabled and a low view otherwise.
 */
using UnityEngine;
using CalvoTra.DuelingBlades.Injection;

public class CameraController : MonoBehaviour {

	private PlayerControlGUI playerControlGUI;
	private SmoothMove cameraRootMover;
	private DollyZoom dollyZoom;
	private Transform highTargetPosition;
	private Transform lowTargetPosition;

	private CenterBetweenObjects centerBetweenPlayers;

	private static readonly float VIEW_CAMERA_BORDER_LOW = 4f;
	private static readonly float VIEW_CAMERA_BORDER_HIGH = 8;

	/// <summary>
	/// Left at the float default of 0, so the high view has no x tilt, while the low view tilts to
	/// -5.
	/// </summary>
	private static readonly float ROTATION_X_HIGH;
	private static readonly float ROTATION_X_LOW = -5;

	private PlayMakerFSM cameraControlFSM;

	private static readonly string CLIENT_PLAYER_FSM_VAR = "ClientPlayer";
	private static readonly string CLIENT_ENEMY_FSM_VAR = "ClientEnemy";

	private static readonly string TURN_VIEW_CAMERA_EVENT = "GoToTurnView";
	private static readonly string TURN_VIEW_STATE = "TurnView";


	private static readonly string SHOULDER_VIEW_CAMERA_EVENT = "GoToShoulderView";

	private static readonly string FSM_VAR_VICTOR 						= "Victor";
	private static readonly string FSM_EVENT_GO_TO_VICTOR_VIEW			= "GoToFrontGroundView";    

	private CharactersDataContainer charactersDataContainer;

	private GameObject clientPlayer;
	private GameObject clientEnemy;
	

	/// <summary>
	/// When set, Start calls Init, which assigns testClientPlayer and testClientEnemy.
	/// </summary>
	public bool test;
	public GameObject testClientPlayer;
	public GameObject testClientEnemy;

	void Start () {

		cameraRootMover = transform.parent.GetComponent<SmoothMove>();
		dollyZoom = GetComponent<DollyZoom>();
		
		CameraControllerMappings mappings = GetComponent<CameraControllerMappings>();
		
		highTargetPosition = mappings.highViewTarget;
		lowTargetPosition = mappings.lowViewTarget;

		centerBetweenPlayers = mappings.centerBetweenPlayers.GetComponent<CenterBetweenObjects>();


		if ( test == true ) {
			Init();
		}
	}

	void Update() {

		CheckCenterBetweenPlayers();
		UpdateDynamicCamera();
	}
    void OnApplicationPause(bool paused)
    {
        if (!paused) // resuming from pause
        {
            Debug.Log("Broadcasting on APPLICATION_RESUMED to all FSMs");
            // cameraControlFSM is set only in Init, so nothing is broadcast before Init.
            if (cameraControlFSM != null)
                cameraControlFSM.Fsm.BroadcastEvent("APPLICATION_RESUMED");
        }
    }
	/// <summary>
	/// Fills a midpoint slot only while it is empty, so a later SetClientPlayer with a new object
	/// does not replace an assigned objectA.
	/// </summary>
	void CheckCenterBetweenPlayers() {
		if ( centerBetweenPlayers.objectA == null && clientPlayer != null ) {
			centerBetweenPlayers.objectA = clientPlayer.transform;
		}
		
		if ( centerBetweenPlayers.objectB == null && clientEnemy != null ) {
			centerBetweenPlayers.objectB = clientEnemy.transform;
		}
	}

	/// <summary>
	/// Until playerControlGUI is found, each frame only refetches the data container and looks for
	/// PlayerControlGUI on the active player's creature, and the camera is not steered.
	/// </summary>
	void UpdateDynamicCamera() {
		if ( playerControlGUI != null ) {
			// The dolly offset follows the current distance from the camera root to the midpoint.
			float desiredDistanceFromParent = Vector3.Distance(transform.parent.position, centerBetweenPlayers.transform.position);

			dollyZoom.distanceFromParent = desiredDistanceFromParent;

			// Both branches read clientPlayer and clientEnemy, so SetClientPlayer and
			// SetClientEnemy must have run by the time playerControlGUI is found.
			if ( playerControlGUI.enabled == true ) {

				cameraRootMover.target = highTargetPosition;

				// Example: fighters 10 apart with MoveDistance 3 give coverage 10 + 8 + 3 = 21;
				// the low view gives 10 + 4 = 14.
				float borderDistance = VIEW_CAMERA_BORDER_HIGH + charactersDataContainer.ActivePlayer.BattleInfo.PlayerStatus.MoveDistance;
				dollyZoom.targetCoverage = Vector3.Distance(clientPlayer.transform.position, clientEnemy.transform.position) + borderDistance;		
				
				cameraRootMover.rotationOffsetEuler.x = ROTATION_X_HIGH;
			} else {
				cameraRootMover.target = lowTargetPosition;
				dollyZoom.targetCoverage = Vector3.Distance(clientPlayer.transform.position, clientEnemy.transform.position) + VIEW_CAMERA_BORDER_LOW;
				cameraRootMover.rotationOffsetEuler.x = ROTATION_X_LOW;
			}
		} else {
			// Assigned here before the high branch can run, since that branch reads it.
			charactersDataContainer = DuelingBladesInjector.CharactersDataContainer;

			GameObject localPlayerGameObject = charactersDataContainer.ActivePlayer.CreatureGameObject;

			if ( localPlayerGameObject != null ) {
				playerControlGUI = localPlayerGameObject.GetComponent<PlayerControlGUI>();
			}
			
		}

		
	}

	public void Init() {

		cameraControlFSM = GameObject.Find("CameraController").GetComponent<PlayMakerFSM>();

		if ( test == true ) {			
			SetClientPlayer(testClientPlayer);
			SetClientEnemy(testClientEnemy);			
		}		
	}

	public void SetClientPlayer(GameObject clientPlayer) {
		Debug.LogWarning("Setting client player! : " + clientPlayer);
		// The local field is also needed, because it feeds the midpoint and the coverage distance
		// each frame.
		cameraControlFSM.Fsm.GetFsmGameObject(CLIENT_PLAYER_FSM_VAR).Value = clientPlayer;
		this.clientPlayer = clientPlayer;
	}

	public void SetClientEnemy(GameObject clientEnemy) {
		Debug.LogWarning("Setting client enemy! : " + clientEnemy);
		cameraControlFSM.Fsm.GetFsmGameObject(CLIENT_ENEMY_FSM_VAR).Value = clientEnemy;
		this.clientEnemy = clientEnemy;
	}




	public void GoToTurnView() {

		cameraControlFSM.Fsm.Event(TURN_VIEW_CAMERA_EVENT);


	}

	public void GoToShoulderView() {
		cameraControlFSM.Fsm.Event(SHOULDER_VIEW_CAMERA_EVENT);
	}

    public void LookAtVictor()
    {
        cameraControlFSM.Fsm.Event(FSM_EVENT_GO_TO_VICTOR_VIEW);
    }

	/// <summary>
	/// Destroys the object held in the FSM's WinCamera variable and clears the variable so it no
	/// longer refers to the destroyed object.
	/// </summary>
	public void Cleanup() {
		
		var winCameraVariable = cameraControlFSM.Fsm.Variables.GetFsmGameObject("WinCamera");
		Destroy(winCameraVariable.Value);
		winCameraVariable.Value = null;
	}




}
