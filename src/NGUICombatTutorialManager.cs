/*
 * Runs the combat tutorial as a queue of TutorialState steps played one after another. Init places
 * the two combatants and points the camera at them, then asks the GUIManager to enable the battle
 * UI; its OnUIEnabled callback sets up the HUD and the player controls, queues the first attack,
 * clash and skill steps in that order, and starts the first one. The current step advances through
 * OnFinishedState, OnDialogCompletedTutorial, ValidMove or ValidDirection, and OnFailedClash
 * pushes retry steps onto the front of the queue. When the queue runs empty, FinalizeTutorial
 * tears the scene down, loads player creation and destroys this object. Start and OnDestroy swap
 * the PlayMaker global "TutorialManager" in and out around that lifetime.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.BattleRoom.AttackFan;
using CalvoTra.DuelingBlades.GUIUtility;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Animation;
using CalvoTra.DuelingBlades.Player.Control;
using CalvoTra.DuelingBlades.Player.Settings;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Tutorial;
using CalvoTra.DuelingBlades.Tutorial.Click;
using CalvoTra.DuelingBlades.Tutorial.Combat.Actions;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.DuelingBlades.Npc;
using CalvoTra.DuelingBlades.LoadLevelUtility;
using CalvoTra.UnityCommons.Analytics;
using CalvoTra.UnityCommons.Util.Loading;

/// <summary>
/// The manager passes itself to createTutorialRequestHandler, so the handler it gets back can call
/// ValidMove and ValidDirection on it.
/// </summary>
public class NGUICombatTutorialManager : MonoBehaviour, TutorialRequestValidator
{
	/// <summary>
	/// Used as the tutorial name in every analytics call, both for the per-step logs and for the
	/// final "Completed" entry.
	/// </summary>
	private const string COMBAT_TUTORIAL_NAME = "CombatTutorial";

	#region injected services
		/// <summary>
		/// Each service is read from the static injector once, when the component instance is
		/// constructed.
		/// </summary>
		private readonly GUIStateService guiStateService = DuelingBladesInjector.GUIStateService;
		private readonly SettingsService settingsService = DuelingBladesInjector.SettingsService;
		private readonly IRequestHandlerFactory requestHandlerFactory = DuelingBladesInjector.IRequestHandlerFactory;
		private readonly IAttackFanFactory attackFanFactory = DuelingBladesInjector.IAttackFanFactory;
		private readonly PlayerService playerService = DuelingBladesInjector.PlayerService;
		private readonly SkillData skillData = DuelingBladesInjector.SkillData;
		private readonly CharactersDataContainer charactersDataContainer = DuelingBladesInjector.CharactersDataContainer;
		private readonly ILoadLevelUtil loadLevelUtil = DuelingBladesInjector.ILoadLevelUtil;
		private readonly BattleField battleField = DuelingBladesInjector.BattleField;
		private readonly BattleFieldData battlefieldData = DuelingBladesInjector.BattleFieldData;
		private readonly AnalyticsService analyticService = DuelingBladesInjector.AnalyticsService;
		private readonly AnimationLoader animationLoader = DuelingBladesInjector.AnimationLoader;
		private readonly MusicPlayerContainer musicPlayerContainer = DuelingBladesInjector.MusicPlayerContainer;
		private readonly LoadCharacterElementTaskFactory characterElementTaskFactory = DuelingBladesInjector.LoadCharacterElementTaskFactory;
		private readonly ILoadingTaskUtil loadingTaskUtil = DuelingBladesInjector.ILoadingTaskUtil;
	#endregion

	#region key members
		public TutorialSteps CombatTutorialSteps;
		/// <summary>
		/// Steps waiting to run, with the front item played next. StartNextState removes index 0,
		/// OnFailedClash inserts at indices 0 to 2, and an empty list means the tutorial is over.
		/// </summary>
		private List<TutorialState> TutorialStepQueue = new List<TutorialState>();

		public SidInformation SidInfo;

		// Imperial Guard Constants
		public GuardInformation GuardInfo;

		/// <summary>
		/// Any Inspector value here is overwritten in OnUIEnabled by the camera found under the UI
		/// root.
		/// </summary>
		public Camera NGUICamera;
		public GameObject BattleUIPrefab;

		public GameObject GuardStartingPosition;
		public GameObject SidStartingPosition;
	#endregion

	#region members to cleanup
		private GamePlayer sidPlayer;
		private GameNpc imperialGuardNpc;
		private ActionChooserController acg;
		private TutorialRequestHandler requestHandler; 
		/// <summary>
		/// Stays null until the first step starts. StartNextState reads the ending step's delay
		/// from it, and the validation methods check its runtime type.
		/// </summary>
		private TutorialState activeTutorialState;
		/// <summary>
		/// Set at the end of OnUIEnabled. The first step only runs after its coroutine resumes from
		/// the wait, so this is already set when that step logs its duration.
		/// </summary>
		private float TutorialStartTime;
		private BattleRoomHud battleHud;
		private GameObject battleUI;
	#endregion

	#region hide members to cleanup
		/// <summary>
		/// Holds the value the PlayMaker global had before Start replaced it, so OnDestroy can put
		/// it back.
		/// </summary>
		private GameObject cacheTutorialManager;
	#endregion

	#region inner classes
		/// <summary>
		/// MaxHealth, MaxEp and MoveDistance go into a PlayerStatus, in that order, when a
		/// combatant's BattleInfo is built.
		/// </summary>
		[System.Serializable]
		public class GuardInformation
		{
			public int MaxHealth;
			public int MaxEp;
			public float MoveDistance;
		}

		[System.Serializable]
		public class SidInformation : GuardInformation
		{
			public int FurySkillId;
		}

		[System.Serializable]
		public class FirstAttackTutorial 
		{
			public NGUIDialogTemplate IntroDialogTemplate;
			public ClickMoveTemplate ClickMoveTemplate;
			public GameObject PlayerMoveLocation;
			public GameObject EnemyMoveLocation;

			public NGUIDialogTemplate AttackTutorialDialogTemplate;
			public ClickAttackTemplate RegularAttackTemplate;
			public NGUIDialogTemplate ConfirmFirstAttackDialogTemplate;

			public ActionTemplate MovePlayerTemplate;
			public ActionTemplate MoveEnemyTemplate;

			public SkillAttackTemplate RegularAttackAnimationTemplate;
		}

		/// <summary>
		/// The two FailClash templates are only read by OnFailedClash.
		/// </summary>
		[System.Serializable]
		public class ClashTutorial
		{
			public NGUIDialogTemplate IntroDialogTemplate;
			public ClickAttackTemplate ClickRegularAttack;
			public NGUIDialogTemplate ConfirmFirstAttackDialogTemplate;
			public ClashTemplate ClashTemplate;
			public NGUIDialogTemplate FailClashDialogTemplate;

			public SkillAttackTemplate AnimationAttackAfterClashTemplate;
			public SkillAttackTemplate FailClashAttackedAnimationTemplate;
		}

		[System.Serializable]
		public class SkillTutorial
		{
			public NGUIDialogTemplate IntroDialogTemplate;
			public ClickMoveTemplate ClickMoveTemplate;

			public NGUIDialogTemplate SkillDialogTemplate;
			public ClickAttackTemplate ClickSkillDirectionTemplate;
			public NGUIDialogTemplate ConfirmSkillTemplate;

			public ActionTemplate MovePlayerTemplate;

			public GameObject MoveEnemyPosition;
			public ActionTemplate MoveEnemyTemplate;
			public SkillAttackTemplate AnimationSkillTemplate;

			public AnimateImperialFallTemplate ImperialFallTemplate;

			public NGUIDialogTemplate ClosingDialogTemplate;
		}

		/// <summary>
		/// The three sections are queued in the order first attack, clash, skill, and that order
		/// sets the play order.
		/// </summary>
		[System.Serializable]
		public class TutorialSteps
		{
			public FirstAttackTutorial FirstAttackTutorial;
			public ClashTutorial ClashTutorial;
			public SkillTutorial SkillTutorial;
		}
	#endregion

	#region cache/restore tutorial manager
		/// <summary>
		/// Points FSMs that read the "TutorialManager" global at this object for as long as it
		/// exists.
		/// </summary>
		void Start()
		{
			FsmGameObject fsmTutorialManager = PlayMakerGlobals.Instance.Variables.GetFsmGameObject("TutorialManager");
			cacheTutorialManager = fsmTutorialManager.Value;
			fsmTutorialManager.Value = gameObject;
		}

		void OnDestroy()
		{
			// Restore TutorialManager since we won't have access via FSM afterwards
			PlayMakerGlobals.Instance.Variables.GetFsmGameObject("TutorialManager").Value = cacheTutorialManager;
		}
	#endregion


	/// <summary>
	/// A dialog step finishing and any other step finishing are handled the same way: the tutorial
	/// moves to the next queued step.
	/// </summary>
	public void OnDialogCompletedTutorial()
	{
		Debug.Log("Dialog Completed Called!");
		StartNextState();
	}
	

	public void OnFinishedState()
	{
		Debug.Log("Current active state complete!");
		StartNextState();
	}


	/// <summary>
	/// Uses unscaled real time, so changes to time scale don't affect it. For example, a start at
	/// 120.0 and a call at 185.5 give 65.5 seconds.
	/// </summary>
	private float CurrentTutorialDuration()
	{
		return Time.realtimeSinceStartup - TutorialStartTime;
	}


	/// <summary>
	/// The delay comes from the step that is ending, not the one about to start. On the very first
	/// call there is no active step, so the delay is 0. Because the next step is dequeued before
	/// the wait begins, each call uses up one queued step.
	/// </summary>
	private void StartNextState()
	{
		if (TutorialStepQueue.Count > 0)
		{
			float delay = 0;
			if (activeTutorialState != null)
			{
				delay = activeTutorialState.ActionTemplate.DelayNextState;
			}
			TutorialState nextState = TutorialStepQueue[0];
			TutorialStepQueue.RemoveAt(0);

			StartCoroutine(StartNextState(nextState, delay));
		}
		else
		{
			// Reached on the call made after the last queued step finishes, which here is the
			// closing dialog.
			FinalizeTutorial();
		}
	}


	/// <summary>
	/// Turns off tutorial mode on the HUD, logs completion with the total duration, unloads
	/// animations, and clears the active player. It then destroys both combatants and the win
	/// camera, deactivates the main camera, cleans up the action chooser, queues the
	/// player-creation loading tasks and finally destroys this object, which makes OnDestroy
	/// restore the FSM global.
	/// </summary>
	private void FinalizeTutorial()
	{		
		battleHud.IsCombatTutorialEnabled = false;

		Debug.Log("=== Tutorial is completed!!!");
		analyticService.LogTutorialState(COMBAT_TUTORIAL_NAME, "Completed", CurrentTutorialDuration());
		animationLoader.UnloadAnimations();
		charactersDataContainer.ActivePlayer = null;
		UnityEngine.Object.Destroy(sidPlayer.CreatureGameObject);
		UnityEngine.Object.Destroy(imperialGuardNpc.CreatureGameObject);
		// The main camera object and its children are deactivated, not destroyed.
		GameObject.Find("Main Camera").SetActiveRecursively(false);
		UnityEngine.Object.Destroy(GameObject.Find("WinCamera(Clone)"));
		acg.Cleanup();

		// The scene visibility switch, the character-creation GUI and the female and male creation
		// elements are handed over together as one array.
		List<ILoadingTask> tasks = new List<ILoadingTask>();
		tasks.Add(new SceneLoaderVisibilityTask(DuelingBladesLevel.PlayerCreation));
		tasks.Add(new EnableCharCreationGuiTask());
		tasks.Add(characterElementTaskFactory.CreateFemaleCharacterCreationTask());
		tasks.Add(characterElementTaskFactory.CreateMaleCharacterCreationTask());
		loadingTaskUtil.ExecuteLoadingTasks(tasks.ToArray());

		UnityEngine.Object.Destroy(gameObject);
	}
	

	/// <summary>
	/// Waits for the delay, then cleans up the previous step before starting the new one, so only
	/// one step is active at a time. Analytics are logged only when the step's template asks for
	/// it.
	/// </summary>
	private IEnumerator StartNextState(TutorialState nextState, float delay)
	{
		yield return new WaitForSeconds(delay);
		
		if (activeTutorialState != null)
		{
			activeTutorialState.Cleanup();
		}
		
		activeTutorialState = nextState;

		if (activeTutorialState.ActionTemplate.LogTutorialState)
		{
			analyticService.LogTutorialState(COMBAT_TUTORIAL_NAME, activeTutorialState.ActionTemplate.TutorialStateName, CurrentTutorialDuration());
		}

		activeTutorialState.Start();

		// Immediately go to next state for Instant states
		if (activeTutorialState is InstantTutorialState)
		{
			// The nested call uses this instant step's own DelayNextState as the wait before the
			// step after it.
			StartNextState();
		}
	}

	private void RegisterTutorialState(TutorialState tutorialState)
	{
		TutorialStepQueue.Add(tutorialState);
	}



	#region perform setups
		/// <summary>
		/// Setup continues in OnUIEnabled, which is passed to EnableGUI as a callback, so nothing
		/// is queued until the UI controller reports back.
		/// </summary>
		public void Init(GamePlayer sidPlayer, GameNpc imperialGuardNpc)
		{
			this.sidPlayer = sidPlayer;
			this.imperialGuardNpc =  imperialGuardNpc;

			SetupDynamicCamera(sidPlayer.CreatureGameObject, imperialGuardNpc.CreatureGameObject);
			SetupSidPlayer();
			SetupImperialGard();

			GameObject.Find("PersistentMainMenu/GUIManager").GetComponent<GUIManager>().EnableGUI<BattleFieldSceneController>(OnUIEnabled, false);
		}

		private void SetupDynamicCamera(GameObject sid, GameObject imperialGuard)
		{
			// Points the scene's CameraController at Sid as the client player and at the guard as
			// the enemy.
			CameraController cameraController =  FindObjectOfType(typeof(CameraController)) as CameraController;
			cameraController.SetClientPlayer(sid);
			cameraController.SetClientEnemy(imperialGuard);
		}
		
		/// <summary>
		/// The order here matters. battleUI and the HUD are looked up first, and
		/// SetupPlayerControls creates acg and requestHandler. Only after that does
		/// InitializeTutorial build steps that capture NGUICamera, requestHandler and acg.
		/// </summary>
		private void OnUIEnabled(BattleFieldSceneController uiController)
		{
			NGUICamera = GameObject.Find("PersistentMainMenu/UI Root (2D)/Camera").GetComponent<Camera>();
			battleHud = NGUICamera.GetComponentInChildren<BattleRoomHud>();

			battleHud.IsCombatTutorialEnabled = true;
			battleHud.SET_ENEMY(imperialGuardNpc);
			// The HUD is set to show 50 turns left.
			battleHud.SET_TURNS_LEFT(50);

			battleUI = GameObject.Find("PersistentMainMenu/UI Root (2D)/Camera/Battle(Clone)");

			SetupPlayerControls();
			InitializeTutorial();

			musicPlayerContainer.ForcePlayMusicScene(DuelingBladesLevel.BattleScene_1);
			TutorialStartTime = Time.realtimeSinceStartup;
		}

		/// <summary>
		/// The transform is placed at the starting marker, but the BattleInfo gets Vector3.zero as
		/// its position and only copies the marker's rotation.
		/// </summary>
		private void SetupSidPlayer()
		{
			sidPlayer.CreatureGameObject.transform.position = SidStartingPosition.transform.position;
			sidPlayer.CreatureGameObject.transform.rotation = SidStartingPosition.transform.rotation;
			sidPlayer.BattleInfo  = new BattleInfo(0, new PlayerStatus(SidInfo.MaxHealth, SidInfo.MaxEp, SidInfo.MoveDistance), Vector3.zero, SidStartingPosition.transform.rotation, null);
			sidPlayer.CreatureGameObject.GetComponent<PlayerControl>().init(PlayerClass.WARRIOR, Gender.MALE);
		}
		/// <summary>
		/// Same setup as for Sid, but with the guard's stats; here PlayerControl.init runs before
		/// BattleInfo is assigned.
		/// </summary>
		private void SetupImperialGard()
		{
			imperialGuardNpc.CreatureGameObject.transform.position = GuardStartingPosition.transform.position;
			imperialGuardNpc.CreatureGameObject.transform.rotation = GuardStartingPosition.transform.rotation;
			imperialGuardNpc.CreatureGameObject.GetComponent<PlayerControl>().init(PlayerClass.WARRIOR, Gender.MALE); //change body model
			imperialGuardNpc.BattleInfo = new BattleInfo(0, new PlayerStatus(GuardInfo.MaxHealth, GuardInfo.MaxEp, GuardInfo.MoveDistance), Vector3.zero, GuardStartingPosition.transform.rotation, null);
		}

		/// <summary>
		/// Each time the UI is re-enabled, GUIManagerSettings.Init is called again.
		/// </summary>
		public void EnableBattleUI()
		{
			battleUI.SetActiveRecursively(true);
			battleUI.GetComponent<GUIManagerSettings>().Init();
		}
		
		public void DisableBattleUI()
		{
			battleUI.SetActiveRecursively(false);
		}

		/// <summary>
		/// A PlayerControlGUI is added to Sid and wired to the tutorial request handler, the attack
		/// fan factory, the action chooser and the battlefield. The battlefield is built from the
		/// second template before the control is initialised with it.
		/// </summary>
		private void SetupPlayerControls()
		{
			acg = GameObject.Find("ActionChooserController").GetComponent<ActionChooserController>();
			
			PlayerControlGUI pControl = sidPlayer.CreatureGameObject.AddComponent<PlayerControlGUI>();
			requestHandler = requestHandlerFactory.createTutorialRequestHandler(this);

			Debug.Log("Creating request handler!: "+requestHandler);
			Debug.Log("Attack fan factory?!: "+attackFanFactory);

			battleField.SetUpBattleField(battlefieldData.BattleFieldTemplates[1], 50, 50, 70, true, false);
			
			pControl.InitPlayerControlGUI(sidPlayer, requestHandler, attackFanFactory, acg, playerService,battleField);
			acg.SetPlayer(pControl);
			acg.SetRequestHandler(requestHandler);
			acg.Show(true);
		}


		/// <summary>
		/// StartNextState only begins the first step once all sections are queued.
		/// </summary>
		private void InitializeTutorial()
		{
			SetupFirstAttackTutorial();
			SetupClashTutorial();
			SetupSkillTutorial();
			StartNextState();
		}

		/// <summary>
		/// The player sees the intro, clicks a move, reads the attack dialog, clicks an attack
		/// direction and confirms. After that, scripted steps move Sid, auto-move the guard to
		/// EnemyMoveLocation and play Sid's attack on the guard.
		/// </summary>
		private void SetupFirstAttackTutorial()
		{
			RegisterTutorialState(new NGUIDialogEntity(CombatTutorialSteps.FirstAttackTutorial.IntroDialogTemplate));
			RegisterTutorialState(new ClickMoveActionEntity(CombatTutorialSteps.FirstAttackTutorial.ClickMoveTemplate, NGUICamera));
			RegisterTutorialState(new NGUIDialogEntity(CombatTutorialSteps.FirstAttackTutorial.AttackTutorialDialogTemplate));
			RegisterTutorialState(new ClickAttackActionEntity(CombatTutorialSteps.FirstAttackTutorial.RegularAttackTemplate, NGUICamera));
			RegisterTutorialState(new NGUIDialogEntity(CombatTutorialSteps.FirstAttackTutorial.ConfirmFirstAttackDialogTemplate));
			RegisterTutorialState(new MoveCharacterActionEntity(CombatTutorialSteps.FirstAttackTutorial.MovePlayerTemplate, requestHandler, sidPlayer.CreatureGameObject.GetComponent<PlayerControl>()));
			RegisterTutorialState(new AutoMoveCharacterActionEntity(CombatTutorialSteps.FirstAttackTutorial.MoveEnemyTemplate, CombatTutorialSteps.FirstAttackTutorial.EnemyMoveLocation.transform.position, imperialGuardNpc.CreatureGameObject.GetComponent<PlayerControl>()));
			RegisterTutorialState(new SkillAttackEntity(skillData, CombatTutorialSteps.FirstAttackTutorial.RegularAttackAnimationTemplate, requestHandler, sidPlayer, imperialGuardNpc, acg));
		}

		/// <summary>
		/// The ClashEntity is given this manager, so it can call OnFailedClash. If the clash
		/// succeeds, the queue continues with Sid's attack after the clash.
		/// </summary>
		private void SetupClashTutorial()
		{
			RegisterTutorialState(new NGUIDialogEntity(CombatTutorialSteps.ClashTutorial.IntroDialogTemplate));
			RegisterTutorialState(new ClickAttackActionEntity(CombatTutorialSteps.ClashTutorial.ClickRegularAttack, NGUICamera));
			RegisterTutorialState(new NGUIDialogEntity(CombatTutorialSteps.ClashTutorial.ConfirmFirstAttackDialogTemplate));

			RegisterTutorialState(new ClashEntity(CombatTutorialSteps.ClashTutorial.ClashTemplate, sidPlayer, imperialGuardNpc, this));
			RegisterTutorialState(new SkillAttackEntity(skillData, CombatTutorialSteps.ClashTutorial.AnimationAttackAfterClashTemplate, requestHandler, sidPlayer, imperialGuardNpc, acg));
		}

		/// <summary>
		/// The skill section ends with the guard's fall and a closing dialog. Once that dialog
		/// completes, the queue is empty and FinalizeTutorial runs.
		/// </summary>
		private void SetupSkillTutorial()
		{
			RegisterTutorialState(new NGUIDialogEntity(CombatTutorialSteps.SkillTutorial.IntroDialogTemplate));
			RegisterTutorialState(new ClickMoveActionEntity(CombatTutorialSteps.SkillTutorial.ClickMoveTemplate, NGUICamera));
			RegisterTutorialState(new NGUIDialogEntity(CombatTutorialSteps.SkillTutorial.SkillDialogTemplate));
			RegisterTutorialState(new ClickAttackActionEntity(CombatTutorialSteps.SkillTutorial.ClickSkillDirectionTemplate, NGUICamera));
			RegisterTutorialState(new NGUIDialogEntity(CombatTutorialSteps.SkillTutorial.ConfirmSkillTemplate));

			RegisterTutorialState(new MoveCharacterActionEntity(CombatTutorialSteps.SkillTutorial.MovePlayerTemplate, requestHandler, sidPlayer.CreatureGameObject.GetComponent<PlayerControl>()));
			RegisterTutorialState(new AutoMoveCharacterActionEntity(CombatTutorialSteps.SkillTutorial.MoveEnemyTemplate, CombatTutorialSteps.SkillTutorial.MoveEnemyPosition.transform.position, imperialGuardNpc.CreatureGameObject.GetComponent<PlayerControl>()));
			RegisterTutorialState(new SkillAttackEntity(skillData, CombatTutorialSteps.SkillTutorial.AnimationSkillTemplate, requestHandler, sidPlayer, imperialGuardNpc, acg));
			RegisterTutorialState(new AnimateImperialFall(CombatTutorialSteps.SkillTutorial.ImperialFallTemplate, imperialGuardNpc, sidPlayer));
			RegisterTutorialState(new NGUIDialogEntity(CombatTutorialSteps.SkillTutorial.ClosingDialogTemplate));
		}
	#endregion

	#region move/clash/attack validation
		/// <summary>
		/// Returns false whenever the active step isn't a click-move step. An accepted position
		/// advances the tutorial before the method returns.
		/// </summary>
		public bool ValidMove(Vector2 position)
		{
			bool valid = false;
			
			ClickMoveActionEntity moveAction = activeTutorialState as ClickMoveActionEntity;
			if (moveAction != null)
			{
				valid = moveAction.ValidMovePosition(position);
				if (valid)
				{
					OnFinishedState();
				}
			}
			
			return valid;
		}
		
		/// <summary>
		/// Works like ValidMove, but for click-attack steps: it passes the direction to the active
		/// step's own check.
		/// </summary>
		public bool ValidDirection(short direction)
		{
			bool valid = false;
			ClickAttackActionEntity attackAction = activeTutorialState as ClickAttackActionEntity;
			if (attackAction != null)
			{
				valid = attackAction.ValidDirection(direction);
				if (valid)
				{
					OnFinishedState();
				}
			}
			return valid;
		}

		/// <summary>
		/// Pushes three steps to the front: the guard's attack on Sid (attacker and target swapped,
		/// using a handle built with ATTACK_SKILL_ID), the failure dialog, and a fresh clash. For
		/// example, a queue of [attack after clash, skill intro, ...] becomes [guard attack, fail
		/// dialog, clash, attack after clash, ...]. Because the new clash also gets this manager,
		/// each further failure repeats the loop.
		/// </summary>
		public void OnFailedClash()
		{
			TutorialStepQueue.Insert(0, new SkillAttackEntity(skillData, CombatTutorialSteps.ClashTutorial.FailClashAttackedAnimationTemplate, new ImperialGuardRequestHandle(TutorialRequestHandler.ATTACK_SKILL_ID, 0), imperialGuardNpc, sidPlayer, acg));
			TutorialStepQueue.Insert(1, new NGUIDialogEntity(CombatTutorialSteps.ClashTutorial.FailClashDialogTemplate));
			TutorialStepQueue.Insert(2, new ClashEntity(CombatTutorialSteps.ClashTutorial.ClashTemplate, sidPlayer, imperialGuardNpc, this));
			StartNextState();
		}
	#endregion
}
