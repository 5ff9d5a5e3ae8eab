/*
 * Turns pointer or touch input into one fighter's turn choices: a move target shown by a ghost
 * copy of the fighter inside a range circle, or an attack or skill direction shown by a fan.
 * InitPlayerControlGUI must run first; it creates the ghost one frame later. A Start*Choice or
 * StartSkill call opens a request, and Update then tracks touches, updates the preview and hands
 * the choice to ActionChooserController when a touch ends. Only a successful registration closes
 * the request. StartNewTurn starts a timer, and when that timer runs out the menu is reset and
 * Confirm is chosen.
 */
using UnityEngine;
using System.Collections;
using System;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Control;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.UnityCommons.Util;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.BattleRoom.AttackFan;

public class PlayerControlGUI : MonoBehaviour
{
	private static readonly String MOVE_CIRCLE_PREFAB = "Prefabs/BattleField/MovementCircle";
	/// <summary>
	/// Lifts the range circle just above the fighter's position.
	/// </summary>
	private static readonly float MOVE_CIRCLE_OFFSET_Y = 0.015f;

	/// <summary>
	/// Sentinel for skillRequestId meaning no skill is being aimed.
	/// </summary>
	private static readonly int NO_SKILL_REQUEST = -1;

	private IAttackFanFactory attackFanFactory;
	private ActionChooserController acg;
	private PlayerService playerService;
	/// <summary>
	/// Seconds allowed to choose an action each turn; as a byte it can range from 0 to 255.
	/// </summary>
	public byte ActionChooseTime;
    private bool actionChooseTimerActive;

	private const string GHOST_TEXTURE_PATH = "Textures/Character/character_ghost";
	private static readonly string GHOST_SHADER = "Mobile/Transparent/Vertex Color";
	
	/// <summary>
	/// Ghost tint in 0..1 units: alpha 135/256 (about 0.53), RGB 118/256, 122/256, 169/256.
	/// </summary>
	private static readonly float GHOST_TRANSPARENCY_LEVEL = 135f / 256f;
	private static readonly float GHOST_COLOR_R = 118 / 256f;
	private static readonly float GHOST_COLOR_G = 122 / 256f;
	private static readonly float GHOST_COLOR_B = 169 / 256f;
	
	private static readonly float ACCEPT_REQUEST_DELAY = 0.7f;
	
	/// <summary>
	/// Scales the aim vector before LookAt.
	/// </summary>
	private const int MOUSE_ACCURACY_OFFSET = 20;
	
	private static readonly float FRAME_WAIT_UNTIL_ACCEPT_ACTION = 5.0f;

    private bool mouseButtonUp;
	private PopupService popupService = DuelingBladesInjector.PopupService;

	private bool creatingAttackRequest;
	private bool creatingMoveRequest;
	private bool delayRequest;
	private GameObject fanContainer;
	private GameObject ghostMoveObject;
	private GameObject moveCirclePrefab;
	private Camera mainCamera;
	public GamePlayer player;
	private RequestHandler requestHandler;
	private int skillRequestId = NO_SKILL_REQUEST;

	private float turnStartTime;

	private BattleField battleField;
	private bool isGhostRed;
	/// <summary>
	/// Set by DelayFinalizeChoice and cleared by ResetRequestMenu.
	/// </summary>
	private bool canFinalizeAction;

    /// <summary>
    /// A touch goes from WAITING to ACTIVE when it starts, then to END_TOUCH when it ends. The
    /// selection handler then registers the choice and sets the state back to WAITING.
    /// </summary>
    private enum TouchActionState {
        WAITING_FOR_TOUCH,
        ACTIVE_TOUCH,
        END_TOUCH
    }

    private TouchActionState touchState;

    private int actionTouchFingerId;

	void Start ()
	{

	}

    /// <summary>
    /// The last screen position handed out, reused after a touch ends or when the tracked index is
    /// out of range.
    /// </summary>
    private Vector3 lastMousePosition = Vector3.zero;

	/// <summary>
	/// The ghost is created by a coroutine one frame later, so ghost-dependent calls such as
	/// CleanupTurnObjects need that frame to have passed.
	/// </summary>
	public void InitPlayerControlGUI (GamePlayer player, RequestHandler requestHandler, IAttackFanFactory attackFanFactory, 
					ActionChooserController acg, PlayerService playerService, BattleField battleField)
	{
		this.acg = acg;
		this.player = player;
		this.requestHandler = requestHandler;
		this.attackFanFactory = attackFanFactory;
		this.playerService = playerService;
		this.battleField = battleField;
		mainCamera = GameObject.Find ("Main Camera").GetComponent<Camera> ();

		StartCoroutine (setupGhostObject ());
	}

	/// <summary>
	/// When focus is lost during a move or attack request, the active handler runs one more pass to
	/// refresh the ghost or the fan.
	/// </summary>
	void OnApplicationFocus (bool focus)
	{
		if (!focus) {
			if (creatingMoveRequest) {
				mouseButtonUp = true;
				SelectMovePositionButtonEvent ();
			}
			else if (creatingAttackRequest) {
				mouseButtonUp = true;
				SelectAttackDirectionButtonEvent ();
			}
		}
	}

	void OnDestroy ()
	{
		// The ghost is a separate root object, so it is not destroyed along with this one.
		Destroy (ghostMoveObject);
	}

	void Update ()
	{
        // Touch state only advances while a move, attack or skill request is open.
        if (creatingMoveRequest || creatingAttackRequest || skillRequestId != NO_SKILL_REQUEST) {
            UpdateTouchState();
        }
		ProcessRequests ();
		CheckTurnExpired ();
	}

	private void ProcessRequests ()
	{			
		// A move request takes priority over an attack or skill request.
		if (creatingMoveRequest) {				
			SelectMovePositionButtonEvent (); // This method works with touch on Mobile.
		} else if (creatingAttackRequest || skillRequestId != NO_SKILL_REQUEST) {
			SelectAttackDirectionButtonEvent (); // This method works with touch on Mobile.
		}
	}

    /// <summary>
    /// The tracked finger is the active touch closest to the request origin, and it is chosen again
    /// every frame while the touch is active.
    /// </summary>
    private void UpdateTouchState() {
        if (touchState == TouchActionState.WAITING_FOR_TOUCH && Input.touchCount > 0 && TouchUtil.HasStartingTouch()) {
            Debug.Log("[TOUCH]- Activated");
            touchState = TouchActionState.ACTIVE_TOUCH;
            actionTouchFingerId = TouchUtil.GetClosestActiveTouch(currentActionRequestPosition()).fingerId;
        } else if (touchState == TouchActionState.ACTIVE_TOUCH) {
            Touch closestTouch = TouchUtil.GetClosestActiveTouch(currentActionRequestPosition());
            actionTouchFingerId = closestTouch.fingerId;
            if (TouchUtil.HasEndingTouch()) {
                Debug.Log("[TOUCH] - Ended");
                touchState = TouchActionState.END_TOUCH;
            } 
        }
    }


	void FixedUpdate ()
	{
      
	}

	private void ResetRequestMenu ()
	{
        touchState = TouchActionState.WAITING_FOR_TOUCH;
		skillRequestId = NO_SKILL_REQUEST;
		creatingMoveRequest = false;
		creatingAttackRequest = false;
		canFinalizeAction = false;
		mouseButtonUp = false;
		CleanupTurnObjects ();
	}

	/// <summary>
	/// The circle is only hidden so enableMoveCircle can reuse it, while the fan is destroyed
	/// because each choice builds a new one.
	/// </summary>
	private void CleanupTurnObjects ()
	{
		if (moveCirclePrefab != null) {
			moveCirclePrefab.SetActiveRecursively (false);
		}
		if (fanContainer != null) {
			DestroyImmediate (fanContainer);
		}
		ghostMoveObject.SetActiveRecursively (false);
	}

	/// <summary>
	/// Tells the request handler a new turn has started, starts the timer, then clears any leftover
	/// request state.
	/// </summary>
	public void StartNewTurn ()
	{
		requestHandler.InitNewTurn ();
		StartActionChooseTimer ();
		ResetRequestMenu ();
	}

	private void StartActionChooseTimer ()
	{
		turnStartTime = Time.time;
		actionChooseTimerActive = true;
	}

	private void CheckTurnExpired ()
	{
		if (actionChooseTimerActive) {
			// The remaining time is ActionChooseTime seconds minus the elapsed time, and at zero
			// or below the menu resets and Confirm is reported as the chosen action.
			float timeRemaining = ActionChooseTime - (Time.time - turnStartTime);
			if (timeRemaining <= 0) {
                actionChooseTimerActive = false;
                ResetRequestMenu();
				acg.ActionChoosed (ActionIds.CONFIRM_ACTION_ID);
			}
		}
	} 

	/// <summary>
	/// Casts a ray from the screen position and points the fan from the request origin toward the
	/// hit point. Zeroing the quaternion's x and z leaves y and w, a turn about the vertical axis
	/// only. The attack is registered only on the frame the touch has ended.
	/// </summary>
	private void SelectAttackDirectionButtonEvent ()
	{
		RaycastHit hit;
        Vector3 currentMousePosition = GetCurrentMousePosition();

        Ray attackRay = mainCamera.ScreenPointToRay (currentMousePosition);
		
		if (Physics.Raycast (attackRay, out hit, Mathf.Infinity)) {
			Vector3 lookPoint = hit.point - currentActionRequestPosition();
			fanContainer.transform.LookAt (fanContainer.transform.position + lookPoint * MOUSE_ACCURACY_OFFSET);

			Quaternion fanRotation = fanContainer.transform.rotation;
			fanRotation.z = 0;
			fanRotation.x = 0;

			fanContainer.transform.rotation = fanRotation;        
            
			Debug.DrawRay (attackRay.origin, attackRay.direction * hit.distance, Color.red);
            if (touchState == TouchActionState.END_TOUCH) {          
                touchState = TouchActionState.WAITING_FOR_TOUCH;
				RegisterAttack ();
			}
		}
	}

	private void RegisterAttack ()
	{
		// The fan's yaw is in [0, 360) and is cut to a whole number, so 123.9 becomes 123.
		short angle = (short)fanContainer.transform.rotation.eulerAngles.y;
		// A pending skill is registered before a plain attack. If the controller rejects the
		// choice, the fan and request stay open so the player can aim again.
		if (skillRequestId != NO_SKILL_REQUEST) {
			if (acg.RegisterSkill (skillRequestId, angle)) {
				skillRequestId = NO_SKILL_REQUEST;
				cleanupAttackRequest ();
			}
		} else if (acg.RegisterAttack (angle)) {
			creatingAttackRequest = false;
			cleanupAttackRequest ();
		}
        mouseButtonUp = false;
	}

	private void cleanupAttackRequest ()
	{
		DestroyImmediate (fanContainer);
	}

	private void enableAttackFan ()
	{
		fanContainer = attackFanFactory.GenerateAttackFan (player);
		setFanPosition ();
	}

	private void enableSkillFan (PhysicalSkill skill)
	{
		fanContainer = attackFanFactory.GenerateSkillFan (skill, player);
		setFanPosition ();
	}


	private void setFanPosition() {
		Vector3 fanPosition = currentActionRequestPosition();
		fanContainer.transform.position = fanPosition;        
	}
	
	/// <summary>
	/// Casts the ray, drops y to 0 and pulls the point back to MoveDistance from the fighter: from
	/// (0,0,0) with a hit at (5,0,0) and MoveDistance 3, the target is (3,0,0). The ghost turns red
	/// or back only when the boundary test result changes.
	/// </summary>
	private void SelectMovePositionButtonEvent ()
	{
		RaycastHit hit;
        Vector3 currentMousePosition = GetCurrentMousePosition();
		
        Ray ray = mainCamera.ScreenPointToRay(currentMousePosition);
		
		if (Physics.Raycast (ray, out hit, Mathf.Infinity)) {
			Debug.DrawRay (ray.origin, ray.direction * hit.distance, Color.yellow);
			Vector3 moveToPosition = hit.point;
			moveToPosition.y = 0;
			PlayerStatus playerStatus = player.BattleInfo.PlayerStatus;
			if (Vector3.Distance (moveToPosition, transform.position) > playerStatus.MoveDistance) {
				moveToPosition = Vector3.MoveTowards (transform.position, moveToPosition, playerStatus.MoveDistance);
			}

			ghostMoveObject.transform.position = moveToPosition;
			Vector2 ghostPosition = new Vector2(moveToPosition.x, moveToPosition.z);
			bool moveIsAllowed = battleField.BattleFieldTemplate.Boundary.IsInside (ghostPosition);
			if (isGhostRed && moveIsAllowed) {
				setGhostNormal ();
				isGhostRed = false;
			} else if (!isGhostRed && !moveIsAllowed) {
				setGhostRed ();
				isGhostRed = true;
			}

            // Only a finished touch sends the move, and it goes in as an x/z pair.
            if (touchState == TouchActionState.END_TOUCH) {
                touchState = TouchActionState.WAITING_FOR_TOUCH;;
				RequestMove (ghostPosition);
			}
		} else {
			Debug.Log("Raycast did not hit arena ground?!");
		}
	}

    /// <summary>
    /// While waiting, returns the creature's forward vector. After a touch ends, returns the cached
    /// position. While active, reads Input.touches at actionTouchFingerId, falling back to the
    /// cache when that index is out of range. Every result is written back to the cache.
    /// </summary>
    private Vector3 GetCurrentMousePosition()
    {
        Vector3 currentMousePosition;
        switch (touchState) {
            case TouchActionState.WAITING_FOR_TOUCH:
             currentMousePosition = player.CreatureGameObject.transform.forward;
             break;
            case TouchActionState.END_TOUCH:
             currentMousePosition = lastMousePosition;
             break;
            default:
                 if(actionTouchFingerId < Input.touches.Length) {
                    currentMousePosition = Input.touches[actionTouchFingerId].position;
                 } else {
                    currentMousePosition = lastMousePosition;
                 }
             break;
        }

        return lastMousePosition = currentMousePosition;
    }

	/// <summary>
	/// While the ghost is visible, aiming starts from the planned move target rather than the
	/// fighter.
	/// </summary>
	private Vector3 currentActionRequestPosition() {
		return ghostMoveObject.active ? ghostMoveObject.transform.position: gameObject.transform.position;
	}

	/// <summary>
	/// Waits one frame, then clones this object far from the arena. The close-up camera child is
	/// removed. Renderers are switched on and given the ghost material, except the one on
	/// "plane_shadow", which is destroyed. Animation, Transform, bone and FSM components are kept,
	/// with each FSM sent "DoIdle", and all other components are destroyed.
	/// </summary>
	private IEnumerator setupGhostObject ()
	{
		yield return 0;
		ghostMoveObject = (GameObject)Instantiate (gameObject, new Vector3 (10000, 10000, 10000), Quaternion.identity);
		Material material = new Material (Shader.Find (GHOST_SHADER));
		material.SetTexture ("_MainTex", (Texture2D)Resources.Load (GHOST_TEXTURE_PATH, typeof(Texture2D)));
		
		PlayMakerFSM skillsFSM = null;

		Transform cameraParentTransform = ghostMoveObject.transform.FindChild ("Eyescamera_Closeup 1(Clone)");
		if (cameraParentTransform != null) {
			DestroyImmediate (cameraParentTransform.gameObject);
		}

		foreach (Component component in ghostMoveObject.GetComponentsInChildren<Component>()) {
			if (component.GetComponent<Renderer>() != null) {
				component.renderer.enabled = true;
			}

			if (component is Renderer) {
				//Delete the tile (UGLY CODE!)
				if (!component.gameObject.name.Equals ("plane_shadow")) {
					updateGhostMaterials (material, component as Renderer);
				} else {
					Destroy (component);
				}
			} else if (component is Animation) {
				continue;
			} else if (component is Transform) {
				continue;
			} else if (component.gameObject.name.Contains ("Bone_Master")) {
				continue;
			} else if (component is PlayMakerFSM) {
				skillsFSM = (PlayMakerFSM)component;
				skillsFSM.Fsm.Event ("DoIdle");
			} else {
				Debug.Log ("Deleting component: " + component.name);
				Destroy (component);
			}
		}
	
		setGhostNormal ();
		StartCoroutine (HideGhost ());
	}

	/// <summary>
	/// Each frame, scans the ghost's FSMs in order and stops at the first one with pending Invoke
	/// calls. Any FSM seen before that which has none ends the wait, and the ghost is then hidden.
	/// </summary>
	private IEnumerator HideGhost() {
		bool finishedInitializing = false;
		while(!finishedInitializing) {
			foreach(PlayMakerFSM fsm in ghostMoveObject.GetComponentsInChildren<PlayMakerFSM>()) {
				if(fsm.IsInvoking()) {
					break;
				} else {
					finishedInitializing = true;
				}
			}

			yield return new WaitForEndOfFrame();
		}

		ghostMoveObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// Fills every material slot with the same material, keeping the renderer's slot count.
	/// </summary>
	private void updateGhostMaterials(Material material, Renderer ghostRenderer) {
		Material[] assignedMaterials = new Material[ghostRenderer.materials.Length];
		for(int count = 0; count < assignedMaterials.Length; count++) {
			assignedMaterials[count] = material;
		}
		ghostRenderer.materials = assignedMaterials;
	}
	
	/// <summary>
	/// Keeps the red part of the ghost tint, zeroes green and blue, and uses the same alpha.
	/// </summary>
	private void setGhostRed ()
	{
		Material materialRed = new Material (Shader.Find (GHOST_SHADER));
		materialRed.SetTexture ("_MainTex", (Texture2D)Resources.Load (GHOST_TEXTURE_PATH, typeof(Texture2D)));
		materialRed.SetColor ("_Color", new Color (GHOST_COLOR_R, 0, 0, GHOST_TRANSPARENCY_LEVEL));
		updateGhostMaterials (materialRed, ghostMoveObject.GetComponent<Renderer>());
	}
	
	private void setGhostNormal ()
	{
		Material material = new Material (Shader.Find (GHOST_SHADER));
		material.SetTexture ("_MainTex", (Texture2D)Resources.Load (GHOST_TEXTURE_PATH, typeof(Texture2D)));
		material.SetColor ("_Color", new Color (GHOST_COLOR_R, GHOST_COLOR_G, GHOST_COLOR_B, GHOST_TRANSPARENCY_LEVEL));
		updateGhostMaterials (material, ghostMoveObject.GetComponent<Renderer>());
	}

	/// <summary>
	/// The circle is loaded and cloned once and then moved and shown on later calls. Its scale is
	/// MoveDistance / 1.45, so a MoveDistance of 2.9 gives a scale of 2.
	/// </summary>
	private void enableMoveCircle ()
	{
		if (moveCirclePrefab == null) {
			moveCirclePrefab = (GameObject)Resources.Load (MOVE_CIRCLE_PREFAB);
			moveCirclePrefab = (GameObject)Instantiate (moveCirclePrefab);
			moveCirclePrefab.SetActiveRecursively (false);
		}
		
		Vector3 circlePosition = gameObject.transform.position;
		circlePosition.y += MOVE_CIRCLE_OFFSET_Y;
		moveCirclePrefab.transform.position = circlePosition;
		moveCirclePrefab.SetActiveRecursively (true);
		
		float movement = player.BattleInfo.PlayerStatus.MoveDistance;
		float radiusDiameter = 1.45f;
		float radius = movement / radiusDiameter;
		Vector3 localScale = new Vector3 (radius, radius, radius);
		
		moveCirclePrefab.transform.localScale = localScale;
	}

	/// <summary>
	/// The ghost starts with the fighter's facing before it is shown.
	/// </summary>
	public void StartMovementChoice ()
	{
        creatingMoveRequest = true;
		enableMoveCircle ();
		ghostMoveObject.transform.rotation = gameObject.transform.rotation;
		ghostMoveObject.SetActiveRecursively (true);
		StartCoroutine (DelayFinalizeChoice ());
	}

	public void StartAttackChoice ()
	{
        creatingAttackRequest = true;
		enableAttackFan ();
		StartCoroutine (DelayFinalizeChoice ());
	}

	private IEnumerator  DelayFinalizeChoice ()
	{
		yield return FRAME_WAIT_UNTIL_ACCEPT_ACTION;
		canFinalizeAction = true;
	}

	/// <summary>
	/// Disabling the component stops Update, so no request or timer is processed until it is
	/// enabled again.
	/// </summary>
	public void EndButton ()
	{
		ResetRequestMenu ();
		enabled = false;
	}

	public void ResetButton ()
	{
		ResetRequestMenu ();
	}

	/// <summary>
	/// Only physical skills open an aiming fan; other skills leave the state unchanged.
	/// </summary>
	public void StartSkill (Skill skill)
	{
		if (skill is PhysicalSkill) {
			skillRequestId = skill.SkillId;
			enableSkillFan (skill as PhysicalSkill);
			StartCoroutine (DelayFinalizeChoice ());
		}
	}

	/// <summary>
	/// A successful move hides the circle but leaves the ghost visible, so a following attack fan
	/// starts from the planned position.
	/// </summary>
	private void RequestMove (Vector2 position)
	{
		if (acg.RegisterMove (position)) {
			creatingMoveRequest = false;
			moveCirclePrefab.SetActiveRecursively (false);
			mouseButtonUp = false;
		}
	}

	/// <summary>
	/// Destroys the ghost and circle, which live outside this object's hierarchy.
	/// </summary>
	public void Cleanup ()
	{
		if (ghostMoveObject != null) {
			Destroy (ghostMoveObject);
		}
		if (moveCirclePrefab != null) {
			Destroy (moveCirclePrefab);
		}
	}
}
