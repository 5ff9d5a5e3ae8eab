/*
 * Plays one scripted skill exchange between two creatures in the combat tutorial. Start asks the
 * request handler which skill to use and looks it up in SkillData. It then applies EP and HP
 * changes taken from the template rather than from the skill, and plays the hit and attack
 * animations. When the effector carries a PlayerControlGUI, it also opens a new turn on the battle
 * HUD. Cleanup shows the action chooser again unless the template disables it.
 */
using System;
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Player.Control;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.DuelingBlades.Skills.PacketData;
using CalvoTra.DuelingBlades.Tutorial.Click;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Tutorial.Combat.Actions
{
	public class SkillAttackEntity : TutorialStateImpl<SkillAttackTemplate>, InstantTutorialState
	{
		private readonly TutorialRequestHandler tutorialRequestHandler;
		private readonly GameCreature effector;
		private readonly GameCreature effected;
		private readonly SkillData skillData;

		private readonly ActionChooserController actionChooserController;

		/// <summary>
		/// Static, so every SkillAttackEntity shares one counter. Each prepareNextTurn
		/// pre-decrements it before sending it to the HUD, so the first call sends 49.
		/// </summary>
		private static byte TURNS_LEFT = 50;

		private static readonly String BATTLE_FIELD_MANAGER = "BattleFieldManager";
		private static readonly String BATTLE_ROOM_HUD = "BattleRoomHud";
		private static readonly byte TIME_PER_TURN = 120;
		/// <summary>
		/// Skill id that grants EP equal to template.Damage instead of spending the skill's EP
		/// cost.
		/// </summary>
		private static readonly int CHARGE_SKILL_ID = 5;

		public SkillAttackEntity(SkillData skillData, SkillAttackTemplate template, TutorialRequestHandler tutorialRequestHandler, GameCreature effector, GameCreature effected, ActionChooserController actionChooserController)
			: base(template)
		{
			this.skillData = skillData;
			this.tutorialRequestHandler = tutorialRequestHandler;
			this.effector = effector;
			this.effected = effected;
			this.actionChooserController = actionChooserController;
		}

		public override void Start()
		{
			base.Start();

			SkillActionRequest skillRequest = tutorialRequestHandler.GetSkillRequest();
			Skill skill = skillData.SkillTemplates[skillRequest.SkillId];
			// Null for skills that are not GenericHitSkill; executeSkillActions then leaves the
			// effected creature untouched.
			GenericHitSkill genericHitSkill = skill as GenericHitSkill;

			Debug.Log("Executing skill " + skill + " for " + effector);
			PlayerControlGUI effortorPlayerControlGui = effector.CreatureGameObject.GetComponent<PlayerControlGUI>();

			/************
			 * Execute skill
			 ***********/
			executeSkillActions(skill, skillRequest, genericHitSkill);

			// Only a creature that has a PlayerControlGUI advances the turn. Without it, no EP
			// regeneration or HUD update happens.
			if (effortorPlayerControlGui != null) 
			{
				prepareNextTurn(effortorPlayerControlGui);
			}
		}

		public override void Cleanup()
		{
			if (!template.DisableGUIAtEnd)
			{
				actionChooserController.Show(true);
			}
		}

		private void executeSkillActions(Skill skill, SkillActionRequest skillActionRequest, GenericHitSkill genericHitSkill)
		{
			PlayerControl effectorPlayerControl = effector.CreatureGameObject.GetComponent<PlayerControl>();

			if (skill.SkillId == CHARGE_SKILL_ID)
			{
				effectorPlayerControl.CreateEpModifacitonText(template.Damage);
				effector.BattleInfo.PlayerStatus.AddEp(template.Damage);
			}
			else
			{
				int epCost = skill.GetEpCost();
				if (epCost > 0)
				{
					effector.BattleInfo.PlayerStatus.AddEp(-skill.GetEpCost());
				}
			}

			//Lets Rotate the player towards the direction!
			if (skillActionRequest.Direction > 0)
			{
				// A Direction of zero keeps the current facing; a positive value becomes the Y
				// rotation in degrees.
				effector.CreatureGameObject.transform.rotation = Quaternion.Euler(0,skillActionRequest.Direction, 0);
			}

			if (genericHitSkill != null)
			{
				PlayerControl effectedPlayerControl = effected.CreatureGameObject.GetComponent<PlayerControl>();
				// The target's hit reaction uses the skill's HitDelay, while the attacker's own
				// animation is started last, at the end of this method.
				effectedPlayerControl.ExecuteAction(genericHitSkill.HitAnimationEventName, genericHitSkill.HitDelay);
				if (template.Damage > 0)
				{
					// Damage text appears only for positive damage. HP is still reduced by
					// template.Damage below, which changes nothing at zero.
					effectedPlayerControl.CreateDamageText(template.Damage);
				}
				// Update health of applicant!
				effected.BattleInfo.PlayerStatus.AddHp(-template.Damage);
			}

			effectorPlayerControl.ExecuteAction(skill.AnimationEventName);
		}

		private void prepareNextTurn(PlayerControlGUI effortorPlayerControlGui)
		{
			//Start new turn
			effortorPlayerControlGui.StartNewTurn();

			//Add EP
			int difference = effector.BattleInfo.PlayerStatus.MaxEp - effector.BattleInfo.PlayerStatus.CurrentEp;
			// Regenerates at most 2 EP without overshooting. A gap of 1 adds 1 and a gap of 0 adds
			// nothing; MaxEp 7 with CurrentEp 4 gives a gap of 3 and adds 2.
			int addEp = (difference == 1) ? 1 : 2;
			if (difference != 0)
			{
				effector.BattleInfo.PlayerStatus.AddEp(addEp);
			}

			//Get the HUD
			BattleRoomHud battleRoomHud = GameObject.Find("Battle(Clone)").transform.FindChild("BattleMenuElements/BattleFieldGUI").GetComponent<BattleRoomHud>();
			//Start a new turn
			battleRoomHud.TURN_STARTED(TIME_PER_TURN);
			battleRoomHud.SET_TURNS_LEFT(--TURNS_LEFT);
		}
	}

	[Serializable]
	public class SkillAttackTemplate : ActionTemplate
	{
		public int Damage;
		public bool DisableGUIAtEnd;
	}
}
