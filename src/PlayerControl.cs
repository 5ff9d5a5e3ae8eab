/*
 * Wraps one fighter's PlayMaker state machines so battle code can drive it with plain method
 * calls. init must run first: it rebuilds the class-specific skills FSM under this object and
 * fires "Init" on the controller FSM, and nearly every other call sends events to those FSMs.
 * Actions are sent through a coroutine that waits a delay and then filters out requests while a
 * hit is in progress. Stat popups are either shown at once or queued in a list that
 * LaunchDamageTexts shows in order and then empties.
 */
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Skills;
using HutongGames.PlayMaker;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerControl : MonoBehaviour
{
	private static readonly String POPUP_FADE_TEXT = "Prefabs/BattleField/PopupFadeText";
	private static readonly String SKILL_FSM_PATH = "Prefabs/SkillFSM/";
	private static readonly String MOVE_POSITION_VARIABLE = "moveToPosition";
	private static readonly String MOVE_SPEED_VARIABLE = "movementSpeed";

	/// <summary>
	/// Event names sent to the skills FSM; DO_PREP_GET_HIT contains "Hit", which the action filter
	/// treats specially.
	/// </summary>
	private static readonly String DO_WIN_EVENT = "DoWin";
	private static readonly String DO_FALL_EVENT = "DoFall";
	private static readonly String DO_WALK_EVENT = "DoWalk";
	private static readonly String DO_CLASH_EVENT = "DoStartClash";
	private static readonly String DO_CHANGE_IDLE = "DoChangeIdle";
	private static readonly String DO_IDLE = "DoIdle";
	private static readonly String DO_PREP_ATTACK = "DoPrepAttack";
	private static readonly String DO_PREP_GET_HIT = "DoPrepGetHit";

	public delegate void CompletedControlAction(PlayerControl playerControl);

	public PlayerClass playerClass;

	public Gender Gender;

	public PlayMakerFSM playerControlFSM;

	public bool Test;

	/// <summary>
	/// Popup prefab loaded in Start and cloned for every stat text, so texts created before Start
	/// see it as null.
	/// </summary>
	private GameObject PopupFadeText;

	/// <summary>
	/// Event target for this object and its children, built in Start.
	/// </summary>
	private FsmEventTarget gameObjectEventTargetFSM;

	private GameObject fanContainer;

	private PlayMakerFSM skillsFSM;

	/// <summary>
	/// Set from the inspector to fire fsmEvent once on the next Update, which then clears the flag.
	/// </summary>
	public bool TestAction;

	public String EventToTest;

	private FsmEvent fsmEvent;
	/// <summary>
	/// Copied into the skills FSM's "movementSpeed" variable on every DoWalk.
	/// </summary>
	public float movementSpeed = 6.0f;

	/// <summary>
	/// EP popups fade from this opaque colour to the same colour with alpha 0.
	/// </summary>
	private readonly Color epStartColor = new Color (0.78f, 1, 0.63f, 1);
	private readonly Color epEndColor = new Color (0.78f, 1, 0.63f, 0);

	/// <summary>
	/// Pending popups, filled by CreateDamageText and CreateEpModifacitonText and emptied by
	/// LaunchDamageTexts or init.
	/// </summary>
	private List<StatsModifactionText> statsModificationTexts = new List<StatsModifactionText> ();

	public event CompletedControlAction OnCompletedControlAction;

	/// <summary>
	/// Builds "&lt;lower-case class&gt;_&lt;actionName&gt;" and logs it before returning it.
	/// </summary>
	protected string GetAction (string actionName)
	{
		Debug.Log (playerClass.ToString ().ToLower () + "_" + actionName);
		return playerClass.ToString ().ToLower () + "_" + actionName;
	}

	void Update ()
	{



		if (TestAction) {
			TestAction = false;
			skillsFSM.Fsm.Event (fsmEvent.Name);
		}
	}

	void Start ()
	{
		PopupFadeText = (GameObject)Resources.Load (POPUP_FADE_TEXT);
		var gameObjectFSM = new FsmGameObject {
			Value = gameObject
		};
		var gameObjectFSMOwner = new FsmOwnerDefault {
			GameObject = gameObjectFSM
		};
		gameObjectEventTargetFSM = new FsmEventTarget {
			sendToChildren = true,
			gameObject = gameObjectFSMOwner
		};

		// In test mode the object sets itself up from its inspector fields and resolves
		// EventToTest so Update can fire it.
		if (Test) {
			init (playerClass, Gender);
			fsmEvent = skillsFSM.Fsm.GetEvent (EventToTest);
		}
	}

	/// <summary>
	/// Finds the "ControllerFactory" child's FSM, gives it the scene's "Main Camera", and throws
	/// away any queued popups before building the skills FSM.
	/// </summary>
	public void init (PlayerClass playerClass, Gender gender)
	{
		Debug.Log ("Initializing player control: " + playerClass + " gender: " + gender);

		//We search the Control FSM.

		playerControlFSM = transform.FindChild ("ControllerFactory").GetComponent<PlayMakerFSM> ();

		FsmGameObject skillFSMObject = playerControlFSM.FsmVariables.GetFsmGameObject ("playerSkillsFSM");
		playerControlFSM.FsmVariables.GetFsmGameObject ("mainCamera").Value = GameObject.Find ("Main Camera");

		String skillsClassFsm = playerClass + "_SKILLS";

		statsModificationTexts.Clear ();

		// The first block clears the reference, so the second block runs on every call and always
		// builds a fresh skills FSM from "Prefabs/SkillFSM/<class>_SKILLS".
		if (skillFSMObject.Value != null) {
			Destroy (skillFSMObject.Value);
			skillFSMObject.Value = null;
		}
		if (skillFSMObject.Value == null) {
			skillFSMObject.Value = (GameObject)Instantiate (Resources.Load (SKILL_FSM_PATH + skillsClassFsm, typeof(GameObject)));
			skillFSMObject.Value.transform.parent = transform;
			skillFSMObject.Value.name = skillsClassFsm;

			playerControlFSM.FsmVariables.GetFsmString ("PlayerClass").Value = playerClass.ToString ();
			playerControlFSM.FsmVariables.GetFsmString ("Gender").Value = gender.ToString ();
			// The class and gender strings are set before "Init" so the controller FSM can read
			// them when it handles that event.
			playerControlFSM.Fsm.Event ("Init");
			// skillsFSM is assigned only here, so every action method depends on init having run.
			skillsFSM = skillFSMObject.Value.GetComponent<PlayMakerFSM> ();
		}
	}

	public void DoCompletedControlAction ()
	{
		if (OnCompletedControlAction != null) {
			OnCompletedControlAction (this);
		}
	}

	/// <summary>
	/// Writes the target and speed into the skills FSM before the walk event, so the walk state
	/// reads the new values.
	/// </summary>
	public void DoWalk (Vector3 moveToPosition)
	{
		skillsFSM.Fsm.GetFsmVector3 (MOVE_POSITION_VARIABLE).Value = moveToPosition;
		skillsFSM.Fsm.GetFsmFloat (MOVE_SPEED_VARIABLE).Value = movementSpeed;
		ExecuteAction (DO_WALK_EVENT);
	}

	public void DoWin ()
	{
		ExecuteAction (DO_WIN_EVENT);
	}

	public void DoFall ()
	{
		ExecuteAction (DO_FALL_EVENT);
	}

	public void DoClash ()
	{
		ExecuteAction (DO_CLASH_EVENT);
	}

	public void DoChangeIdle ()
	{
		ExecuteAction (DO_CHANGE_IDLE);
	}

	public void DoPrepAttack ()
	{
		ExecuteAction (DO_PREP_ATTACK);
	}

	public void DoPrepGetHit ()
	{
		ExecuteAction (DO_PREP_GET_HIT);
	}

	/// <summary>
	/// Sends the event with no delay; it still goes through the coroutine, so it fires at the
	/// earliest on a later frame.
	/// </summary>
	public void ExecuteAction (String fsmState)
	{
		ExecuteAction (fsmState, 0);
	}

	public void ShowLeftDialogCloseup ()
	{
		playerControlFSM.Fsm.Event ("DoCloseUpCamLeft");
	}

	/// <summary>
	/// The close-up camera is whatever object the controller FSM stored; a null value leaves the
	/// call with nothing to do.
	/// </summary>
	public void HideLeftDialogCloseup ()
	{
		GameObject closeUpCamera = playerControlFSM.Fsm.Variables.GetFsmGameObject ("CloseUpCamLeft").Value;
		if (closeUpCamera != null) {
			Destroy (closeUpCamera);
		}
	}

	public void ShowRightDialogCloseup ()
	{
		playerControlFSM.Fsm.Event ("DoCloseUpCamRight");
	}

	public void HideRightDialogCloseup ()
	{
		GameObject closeUpCamera = playerControlFSM.Fsm.Variables.GetFsmGameObject ("CloseUpCamRight").Value;
		if (closeUpCamera != null) {
			Destroy (closeUpCamera);
		}
	}

	public void DoIdle ()
	{
		ExecuteAction (DO_IDLE);
	}

	public void StartEffect (String name, float delay)
	{
		StartCoroutine (delayEffectStartStop (name, "start", delay));
	}

	public void StopEffect (String name, float delay)
	{
		StartCoroutine (delayEffectStartStop (name, "end", delay));
	}

	/// <summary>
	/// After the delay, finds the child called name and sends it operation + name, for example
	/// "start" + name or "end" + name.
	/// </summary>
	private IEnumerator  delayEffectStartStop (String name, string operation, float delay)
	{
		yield return new WaitForSeconds (delay);
		Debug.Log ("Launchign operation: " + operation + " name: " + name + " delayed: " + delay);
		GameObject effectHandlerObject = transform.FindChild (name).gameObject;
		PlayMakerFSM fsm = effectHandlerObject.GetComponent<PlayMakerFSM> ();
		
		fsm.Fsm.Event (operation + name);
	}

	public void ExecuteAction (String fsmState, float delay)
	{
		StartCoroutine (delayAcceptingRequest (fsmState, delay));
	}

	/// <summary>
	/// Hit events and DoPrepAttack first stop the skills FSM. An event is then sent only when there
	/// is no active state or the active state's name does not contain "Hit", so other actions
	/// cannot cut a hit short.
	/// </summary>
	private IEnumerator  delayAcceptingRequest (String fsmState, float delay)
	{
		yield return new WaitForSeconds (delay);

		if (fsmState.Contains ("Hit") || fsmState == DO_PREP_ATTACK) {
			skillsFSM.Fsm.Stop ();
		}
		if (skillsFSM != null) {
			if (skillsFSM.Fsm.ActiveState == null || !skillsFSM.Fsm.ActiveState.Name.Contains ("Hit")) {
				skillsFSM.Fsm.Event (fsmState);
			}
		}
	}

	/// <summary>
	/// Shows queued popups in queue order, numbered 1, 2, 3 and so on by the pre-increment, then
	/// empties the queue so none are shown twice.
	/// </summary>
	public void LaunchDamageTexts ()
	{
		int iteration = 0;
		foreach (StatsModifactionText statsModifactionText in statsModificationTexts) {
			statsModifactionText.CreateText (++iteration);
		}
		statsModificationTexts.Clear ();
	}

	/// <summary>
	/// Shows an HP popup at once, without touching the queue.
	/// </summary>
	public void CreateInstantDamageText (int damage)
	{
		new StatsModifactionText (StatusType.HP, PopupFadeText, transform.position, damage).CreateText (1);
	}

	public void CreateDamageText (int damage)
	{
		statsModificationTexts.Add (new StatsModifactionText (StatusType.HP, PopupFadeText, transform.position, damage));
	}

	public void CreateEpModifacitonText (int modifiedEp)
	{
		statsModificationTexts.Add (new StatsModifactionText (StatusType.EP, PopupFadeText, transform.position, modifiedEp, new ColorInfo (epStartColor, epEndColor)));
	}

	/**
	 * Class used to generate popup text effects in-battle.
	 */
	private class StatsModifactionText
	{
		private readonly StatusType statusType;
		private readonly GameObject popupFadeText;
		private readonly int modifiedAmount;
		private Vector3 position;
		private readonly ColorInfo colorInfo;

		public StatsModifactionText (StatusType statusType, GameObject popupFadeText, Vector3 position, int modifiedAmount, ColorInfo colorInfo)
		{
			this.statusType = statusType;
			this.popupFadeText = popupFadeText;
			this.position = position;
			this.modifiedAmount = modifiedAmount;
			this.colorInfo = colorInfo;
		}

		public StatsModifactionText (StatusType statusType, GameObject popupFadeText, Vector3 position, int modifiedAmount) : this (statusType, popupFadeText, position, modifiedAmount, ColorInfo.NULL_COLOR_INFO)
		{
		}

		/// <summary>
		/// Colours are overridden only for texts built with a ColorInfo, so HP texts keep the
		/// prefab's colours. The text is lifted by 0.4 for HP and by 1.0 otherwise, and reads like
		/// "HP-25" or "EP+10". position is a field, so each call raises it again.
		/// </summary>
		public void CreateText (int count)
		{
			GameObject statsModificationText = (GameObject)Instantiate (popupFadeText);
			PlayMakerFSM fsm = statsModificationText.GetComponentInChildren<PlayMakerFSM> ();
			if (colorInfo != ColorInfo.NULL_COLOR_INFO) {
				FsmColor startColor = fsm.FsmVariables.GetFsmColor ("StartColor");
				FsmColor endColor = fsm.FsmVariables.GetFsmColor ("EndColor");
			
				startColor.Value = colorInfo.StartColor;
				endColor.Value = colorInfo.EndColor;
			}
			position.y += statusType == StatusType.HP ? 0.4f : 1.0f;

			statsModificationText.transform.position = position;
			statsModificationText.GetComponentInChildren<TextMesh> ().text = statusType + (statusType == StatusType.HP ? "-" : "+") + modifiedAmount;
		}
	}

	/// <summary>
	/// NULL_COLOR_INFO is a sentinel compared by reference; the private constructor keeps other
	/// colourless instances from being made.
	/// </summary>
	private class ColorInfo
	{
		public static ColorInfo NULL_COLOR_INFO = new ColorInfo ();
		public Color StartColor;
		public Color EndColor;

		private ColorInfo ()
		{
		}

		public ColorInfo (Color startColor, Color endColor)
		{
			StartColor = startColor;
			EndColor = endColor;
		}
	}
}
