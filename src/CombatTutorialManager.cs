/*
 * Sets up and runs the scripted combat tutorial between sid and an imperial guard NPC. Init gives
 * both creatures battle stats and starting positions, and wires the action chooser GUI, a
 * PlayerControlGUI and the tutorial request handler. It then builds every tutorial state from the
 * Inspector templates before the base initialization and the tutorial start. As
 * TutorialRequestValidator, it checks move clicks and attack directions against the current click
 * state and finishes that state when they match. OnDestroy removes both creatures' game objects.
 */
using System.Collections;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.BattleRoom.AttackFan;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Npc;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Control;
using CalvoTra.DuelingBlades.Skills.PacketData;
using CalvoTra.DuelingBlades.Tutorial;
using CalvoTra.DuelingBlades.Tutorial.Click;
using CalvoTra.DuelingBlades.Tutorial.Combat.Actions;
using CalvoTra.UnityCommons.Analytics;
using CalvoTra.UnityCommons.Util.Loading;
using UnityEngine;

[ExecuteInEditMode]
public class CombatTutorialManager : TutorialManager, TutorialRequestValidator
{
	/// <summary>
	/// Like the guard array below, only element 0 is used, for starting position and rotation; an
	/// empty array leaves the creature where it was.
	/// </summary>
	public GameObject[] sidGameObjectPositions;
	public GameObject[] imperialGuardGameObjectPositions;
	public GameObject[] cloakedPlayerGameObjectPositions;
	public int sidPlayerHealth = 200;
	/// <summary>
	/// Overwrites sid's current EP after the PlayerStatus is built, so sid can start below the
	/// sidPlayerEp value.
	/// </summary>
	public int SidPlayerCurrentEp=3;
	public int imperialGuardHealth = 100;
	/// <summary>
	/// Also used for the imperial guard's PlayerStatus, as are sidPlayerMoveDistance and
	/// sidPlayerRotation.
	/// </summary>
	public int sidPlayerEp = 7;
	public int sidPlayerMoveDistance = 2;
	private GamePlayer sidPlayer;
	public Quaternion sidPlayerRotation;
	private GameNpc imperialGuardNpc;
	/// <summary>
	/// Services are read from DuelingBladesInjector when the component instance is created, before
	/// Init runs.
	/// </summary>
	private PopupService popupService = DuelingBladesInjector.PopupService;
	private IRequestHandlerFactory requestHandlerFactory = DuelingBladesInjector.IRequestHandlerFactory;
	private IAttackFanFactory attackFanFactory = DuelingBladesInjector.IAttackFanFactory;
	private PlayerService playerService = DuelingBladesInjector.PlayerService;
	private SkillData skillData = DuelingBladesInjector.SkillData;
	private CharactersDataContainer charactersDataContainer = DuelingBladesInjector.CharactersDataContainer;
	private ILoadLevelUtil loadLevelUtil = DuelingBladesInjector.ILoadLevelUtil;
	private BattleField battleField = DuelingBladesInjector.BattleField;
	private BattleFieldData battlefieldData = DuelingBladesInjector.BattleFieldData;
	/// <summary>
	/// Filled in by setupActionChooserGUI and handed to every GUI click state and every
	/// SkillAttackEntity.
	/// </summary>
	private ActionChooserController acg;
	private AnalyticsService analyticService = DuelingBladesInjector.AnalyticsService;

	/// <summary>
	/// Replaced in setupActionChooserGUI by a handler from the factory, so any Inspector value is
	/// overwritten during Init.
	/// </summary>
	public TutorialRequestHandler requestHandler;

	/// <summary>
	/// Inspector templates, one per tutorial state; each group below is consumed by one register
	/// method.
	/// </summary>
	public ClickActionGuiTemplate clickMoveGuiAction;
	public ClickMoveTemplate clickMoveTemplate;
	public ClickActionGuiTemplate clickAttackGuiAction;
	public ClickAttackTemplate clickRegularAttackTemplate;
	public ClickActionGuiTemplate clickConfirmGuiAction;
	public ActionTemplate moveCharacterTemplate;
	public SkillAttackTemplate skillAttackTemplate;

	public ClickActionGuiTemplate clickChargeEpTemplate;
	public ClickActionGuiTemplate clickConfirmChargeTemplate;
	public SkillAttackTemplate chargeSkillTemplate;

	public ClickActionGuiTemplate clickHeavySlashSkillTemplate;
	public ClickAttackTemplate clickAimHeavySlashAttackTemplate;
	public ClickActionGuiTemplate clickConfirmHeavySlashSkill;
	public SkillAttackTemplate heavySlashAttackTemplate;

	public ClickActionGuiTemplate clickFankMoveGuiAction;
	public ClickMoveTemplate clickFlankMoveTemplate;
	public ClickActionGuiTemplate clickFlankAttackGuiAction;
	public ClickAttackTemplate clickFlankAimAttackTemplate;
	public ClickActionGuiTemplate clickFlankConfirmGuiAction;
	public GameObject AutoMoveImperialGuardPosition;
	public ActionTemplate moveFlankSidTemplate;
	public ActionTemplate moveFlankImperialGuardTemplate;
	public SkillAttackTemplate flankAttackTemplate;

	public ClickActionGuiTemplate clickClashAttackGuiAction;
	public ClickAttackTemplate clickClashAimAttackTemplate;
	public ClickActionGuiTemplate clickClashConfirmGuiAction;
	public ClashTemplate clashTemplate;
	public SkillAttackTemplate clashWin;
	public SkillAttackTemplate clashLoose;

	public ClickActionGuiTemplate clickFuryAttackTemplate;
	public ClickAttackTemplate clickFuryAimAttackTemplate;
	public ClickActionGuiTemplate clickFuryConfirmGuiAction;
	public SkillAttackTemplate furyAttackTemplate;

	public AnimateImperialFallTemplate imperialFallTemplate;

	public ActionTemplate createCharacterTemplate;
	/// <summary>
	/// Both skills are added to sid and equipped in Init_Set_SidPlayer, so both ids must exist in
	/// SkillData.SkillTemplates.
	/// </summary>
	private static readonly int HEAVY_SLASH_SKILL_ID = 10002;
	private static readonly int SUPER_SKILL_ID = 10103;

	public void Init(GamePlayer sidPlayer, GameNpc imperialGuardNpc)
	{
		this.sidPlayer = sidPlayer;
		this.imperialGuardNpc = imperialGuardNpc;

		// Order matters: the creatures need BattleInfo, and acg and requestHandler must exist
		// before initClickActions, because every state captures them in its constructor.
		Init_Set_SidPlayer();
		Init_Set_ImperialGuard();

		setupActionChooserGUI();
		initClickActions();

		base.Init();
		startTutorial();
		// Searched on this object's parent and its descendants, so the HUD must sit under the same
		// parent.
		BattleRoomHud battleRoomHud = transform.parent.GetComponentInChildren<BattleRoomHud>();

		battleRoomHud.SET_ENEMY(imperialGuardNpc);
	}

	protected override IEnumerator startState(string startStateName, float delayTime)
	{
		// This is not an iterator, so the analytics entry is logged when the coroutine is created,
		// before any delay. Elapsed time is real time in seconds since tutorialStartTime.
		analyticService.LogTutorialState("CombatTutorial", startStateName, Time.realtimeSinceStartup - tutorialStartTime);
		return base.startState(startStateName, delayTime);
	}

	void OnDestroy()
	{
		Debug.Log("Cleaning up persistent objects from combat tutorial!");

		// Both creatures are assigned together in Init, so checking the guard tells whether Init
		// ran.
		if (imperialGuardNpc != null)
		{
			Destroy(imperialGuardNpc.CreatureGameObject);
			Destroy(sidPlayer.CreatureGameObject);
		}
	}

	private void initClickActions()
	{
		registerMoveAttackTutorial();
		registerChargeTutorial();
		registerSkillTutorial();
		registerFlankTutorial();
		registerClashTutorialActions();
		registerFuryAttackTutorial();
		registerTutorialState(new CreateCharacterEntity(createCharacterTemplate, loadLevelUtil));
	}

	private void registerFuryAttackTutorial()
	{
		registerTutorialState(new ClickActionGuiEntity(clickFuryAttackTemplate, acg, this));
		registerTutorialState(new ClickAttackActionEntity(clickFuryAimAttackTemplate, camera));
		registerTutorialState(new ClickActionGuiEntity(clickFuryConfirmGuiAction, acg, this));
		registerTutorialState(new SkillAttackEntity(skillData, furyAttackTemplate,
													requestHandler, sidPlayer, imperialGuardNpc, acg));
	}

	private void registerFlankTutorial()
	{
		// Move twice
		registerTutorialState(new ClickActionGuiEntity(clickFankMoveGuiAction, acg, this));
		registerTutorialState(new ClickMoveActionEntity(clickFlankMoveTemplate, camera));
		registerTutorialState(new ClickActionGuiEntity(clickFlankAttackGuiAction, acg, this));
		registerTutorialState(new ClickAttackActionEntity(clickFlankAimAttackTemplate, camera));
		registerTutorialState(new ClickActionGuiEntity(clickFlankConfirmGuiAction, acg, this));
		// GetComponent runs at registration, so sid's PlayerControl must already exist when Init
		// runs.
		registerTutorialState(new MoveCharacterActionEntity(moveFlankSidTemplate, requestHandler,
			sidPlayer.CreatureGameObject.GetComponent<PlayerControl>()));
		// The guard's target point is read from AutoMoveImperialGuardPosition now. Moving that
		// object later does not change it, because Vector3 is a value type.
		registerTutorialState(new AutoMoveCharacterActionEntity(moveFlankImperialGuardTemplate, AutoMoveImperialGuardPosition.transform.position,
			imperialGuardNpc.CreatureGameObject.GetComponent<PlayerControl>()));
		// Attack
		registerTutorialState(new SkillAttackEntity(skillData, flankAttackTemplate,
													requestHandler, sidPlayer, imperialGuardNpc,acg));
	}

	private void registerSkillTutorial()
	{
		// Execute heavy slash
		registerTutorialState(new ClickActionGuiEntity(clickHeavySlashSkillTemplate,acg,this));
		registerTutorialState(new ClickAttackActionEntity(clickAimHeavySlashAttackTemplate, camera));
		registerTutorialState(new ClickActionGuiEntity(clickConfirmHeavySlashSkill, acg, this));
		// Attack
		registerTutorialState(new SkillAttackEntity(skillData, heavySlashAttackTemplate,
													requestHandler, sidPlayer, imperialGuardNpc, acg));
	}

	private void registerChargeTutorial()
	{
		// Execute charge
		registerTutorialState(new ClickActionGuiEntity(clickChargeEpTemplate, acg, this));
		registerTutorialState(new ClickActionGuiEntity(clickConfirmChargeTemplate, acg, this));
		// Charge has no aim step: only the GUI choice and its confirmation come before the attack.
		registerTutorialState(new SkillAttackEntity(skillData, chargeSkillTemplate,
			requestHandler, sidPlayer, imperialGuardNpc, acg));
	}

	private void registerMoveAttackTutorial()
	{
		registerTutorialState(new ClickActionGuiEntity(clickMoveGuiAction, acg, this)); // Registers that the player wants to move
		registerTutorialState(new ClickMoveActionEntity(clickMoveTemplate, camera)); // The actual tutorial, requires player to click
		registerTutorialState(new ClickActionGuiEntity(clickAttackGuiAction, acg, this));
		registerTutorialState(new ClickAttackActionEntity(clickRegularAttackTemplate, camera));
		registerTutorialState(new ClickActionGuiEntity(clickConfirmGuiAction, acg, this));
		registerTutorialState(new MoveCharacterActionEntity(moveCharacterTemplate, requestHandler,
			sidPlayer.CreatureGameObject.GetComponent<PlayerControl>()));
		registerTutorialState(new SkillAttackEntity(skillData, skillAttackTemplate,
			requestHandler, sidPlayer, imperialGuardNpc, acg)); 
	}

    private void registerClashTutorialActions()
    {
		registerTutorialState(new ClickActionGuiEntity(clickClashAttackGuiAction, acg, this));
		registerTutorialState(new ClickAttackActionEntity(clickClashAimAttackTemplate, camera));
		registerTutorialState(new ClickActionGuiEntity(clickClashConfirmGuiAction, acg, this));
		registerTutorialState(new SkillAttackEntity(skillData, clashWin,
			requestHandler, sidPlayer, imperialGuardNpc, acg));
		registerTutorialState(new AnimateImperialFall(imperialFallTemplate, imperialGuardNpc, sidPlayer));
		// Roles are reversed here: the guard attacks sid with a fixed ATTACK_SKILL_ID request at
		// direction 0. SkillAttackEntity therefore keeps the guard's facing, and because only sid
		// has a PlayerControlGUI, no new turn is started.
		registerTutorialState(new SkillAttackEntity(skillData, clashLoose,
													new ImperialGuardRequestHandle(TutorialRequestHandler.ATTACK_SKILL_ID, 0), imperialGuardNpc, sidPlayer, acg));
    }

    private void Init_Set_SidPlayer()
	{
		// PlayerStatus gets sidPlayerHealth, sidPlayerEp and sidPlayerMoveDistance; BattleInfo
		// also gets a zero Vector3 and sidPlayerRotation. The creature's transform is placed
		// separately below.
		sidPlayer.BattleInfo = new BattleInfo(0, new PlayerStatus(sidPlayerHealth, sidPlayerEp, sidPlayerMoveDistance), Vector3.zero, sidPlayerRotation, null);
		sidPlayer.BattleInfo.PlayerStatus.CurrentEp = SidPlayerCurrentEp;
		sidPlayer.PlayerSkills.AddSkill(skillData.SkillTemplates[HEAVY_SLASH_SKILL_ID]);
		sidPlayer.PlayerSkills.AddSkill(skillData.SkillTemplates[SUPER_SKILL_ID]);
		// Equipped through PlayerService rather than on sidPlayer, heavy slash with 0 and the
		// super skill with 1.
		playerService.EquipSkill(HEAVY_SLASH_SKILL_ID, 0);
		playerService.EquipSkill(SUPER_SKILL_ID, 1);

		if (sidGameObjectPositions.Length > 0)
		{
			sidPlayer.CreatureGameObject.transform.position = sidGameObjectPositions[0].transform.position;
			sidPlayer.CreatureGameObject.transform.rotation = sidGameObjectPositions[0].transform.rotation;
		}
	}
	/// <summary>
	/// Validator callback for move clicks. It returns true and finishes the current state with no
	/// delay only when that state is a ClickMoveActionEntity accepting the position. Any other
	/// current state logs an error and returns false.
	/// </summary>
	public bool ValidMove(Vector2 validMove)
	{
		ClickMoveActionEntity currentClickMoveEntity = currentState as ClickMoveActionEntity;
		bool isValid = false;

		if (currentClickMoveEntity != null)
		{
			if (currentClickMoveEntity.ValidMovePosition(validMove))
			{
				OnFinishedState(0);
				isValid = true;
			}
		}
		else
		{
			Debug.LogError("Valid move called when there's no click move entity as current state!?");
		}

		return isValid;
	}

	/// <summary>
	/// Same pattern for attack directions, checked against a ClickAttackActionEntity.
	/// </summary>
	public bool ValidDirection(short direction)
	{
		ClickAttackActionEntity currentClickAttackEntity = currentState as ClickAttackActionEntity;
		bool isValid = false;

		if (currentClickAttackEntity != null)
		{
			if (currentClickAttackEntity.ValidDirection(direction))
			{
				OnFinishedState(0);
				isValid = true;
			}
		}
		else
		{
			Debug.LogError("Valid direction called when there's no click attack entity as current state!?");
		}

		return isValid;
	}

	private void Init_Set_ImperialGuard()
	{
		// The guard reuses sid's EP, move distance and rotation settings; only its health differs.
		imperialGuardNpc.BattleInfo = new BattleInfo(0, new PlayerStatus(imperialGuardHealth, sidPlayerEp, sidPlayerMoveDistance), Vector3.zero, sidPlayerRotation, null);

		if (imperialGuardGameObjectPositions.Length > 0)
		{
			imperialGuardNpc.CreatureGameObject.transform.position = imperialGuardGameObjectPositions[0].transform.position;
			imperialGuardNpc.CreatureGameObject.transform.rotation = imperialGuardGameObjectPositions[0].transform.rotation;
		}
	}

	private void setupActionChooserGUI()
	{
		// Requires an object named ActionChooserGUI in the scene with an ActionChooserController.
		acg = GameObject.Find("ActionChooserGUI").GetComponent<ActionChooserController>();
		// Only sid gets a PlayerControlGUI, which is what lets SkillAttackEntity start a new turn
		// after sid's attacks.
		PlayerControlGUI pcg = sidPlayer.CreatureGameObject.AddComponent<PlayerControlGUI>();
		// Passes this manager, which implements TutorialRequestValidator, to the factory.
		requestHandler = this.requestHandlerFactory.createTutorialRequestHandler(this);
		Debug.Log("Creating request handler!: "+requestHandler);
		Debug.Log("Attack fan factory?!: "+attackFanFactory);
		// Uses battlefield template index 1, and is set up before InitPlayerControlGUI receives
		// battleField.
		battleField.SetUpBattleField(battlefieldData.BattleFieldTemplates[1], 50, 50, 70, true, false);
		pcg.InitPlayerControlGUI(sidPlayer, requestHandler, attackFanFactory, acg, playerService, battleField);
		acg.SetPlayer(pcg);
		acg.SetRequestHandler(requestHandler);
	}

	/// <summary>
	/// Same shape as the namespace-level ImperialGuardRequestHandle. Inside this class the
	/// unqualified name resolves to this nested type, which is the one registerClashTutorialActions
	/// constructs.
	/// </summary>
	private class ImperialGuardRequestHandle : TutorialRequestHandler
	{
		private readonly int skillId;
		private readonly short direction;

		public ImperialGuardRequestHandle(int skillId, short direction)
		{
			this.skillId = skillId;
			this.direction = direction;
		}

		public override SkillActionRequest GetSkillRequest()
		{
			return new SkillActionRequest(skillId, direction);
		}
	}
}
