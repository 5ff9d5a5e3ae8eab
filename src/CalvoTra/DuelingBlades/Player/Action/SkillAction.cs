/*
 * Plays out one skill use on the battle field. It first turns the caster to the given direction
 * and shows the skill or attack fan. On success it then queues hit animations on targets, starts
 * every effect, and plays the caster's chosen animation. The effect and parried-creature lists are
 * kept by reference, so addEffects and addParriedCreature extend the lists the creator passed in.
 * ActionFactory sets the attack animation and the BackStabAttack flag after construction.
 */
using System.Collections.Generic;

using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.UnityCommons.Analytics;
using UnityEngine;
using CalvoTra.DuelingBlades.Skills.Effects;

namespace CalvoTra.DuelingBlades.Player.Action
{
	public class SkillAction : Action
	{
	    public readonly Skill Skill;

        private readonly List<Effect> effects;
        private readonly List<GameCreature> parriedCreatures;
        private string effectorAttackAnimation;
        private readonly short direction;
        private readonly SkillResult skillResult;
        private readonly bool successOffensiveAction;
        
        /// <summary>
        /// When true, targets play BACKSTAB_GET_GIT instead of the skill's hit animation.
        /// </summary>
        public bool BackStabAttack;

        private static readonly string BACKSTAB_GET_GIT = "DoBackStabGetHit";
        private static readonly int ATTACK_SKILL_ID = 1;
        /// <summary>
        /// Extra delay added to hit animations and used for the caster's attack animation.
        /// </summary>
        private static readonly float DELAY_ATTACK_TIME = 1.5f;

		public SkillAction(GameCreature owner, Skill skill, SkillResult skillResult, bool successOffensiveAction, 
            short direction, List<Effect> effects, List<GameCreature> parriedCreatures)
			: base(owner)
		{
			Skill = skill;

            this.skillResult = skillResult;
            this.direction = direction;
			this.effects = effects;
            this.successOffensiveAction = successOffensiveAction;
            this.parriedCreatures = parriedCreatures;
		}
		
		public void setEffectorAttackAnimation(string effectorAttackAnimation)
		{
			this.effectorAttackAnimation = effectorAttackAnimation;
		}

		public void addEffects(IEnumerable<Effect> effects) 
		{
			this.effects.AddRange(effects);
		}

		public void addParriedCreature(GameCreature creature) 
		{
			parriedCreatures.Add(creature);
		}

		public bool isExecuteBeforeMove()
		{
			return Skill.BeforeMovement;
		}
		
		public override float GetActionTime()
		{
			return Skill.SkillExecutionTime;
		}		
		
		public override void executeAction()
		{
			// Animate owner skill rotation based on its position and direction
			owner.CreatureGameObject.transform.rotation = Quaternion.Euler(0, (int) direction, 0);

			// A PhysicalSkill shows its skill fan. The basic attack (id 1) that is not a
			// PhysicalSkill shows the attack fan instead. Both are told whether the skill
			// succeeded.
			if(Skill is PhysicalSkill)
			{
                GameObject.Find(ActionChooserDisplay.ACTION_CHOOSER_GUI_NAME).GetComponent<ActionChooserDisplay>()
					.DisplaySkillFan(owner, (PhysicalSkill) Skill, direction, skillResult == SkillResult.SUCCESS);
			}
            else if(Skill.SkillId == ATTACK_SKILL_ID) 
			{
				GameObject.Find(ActionChooserDisplay.ACTION_CHOOSER_GUI_NAME).GetComponent<ActionChooserDisplay>()
					.DisplayAttackFan(owner, direction, skillResult == SkillResult.SUCCESS);
			}
			doParriedPlayersAnimation();

			foreach (Effect chosenEffect in effects)
			{
				float skillDelay = 0;

				// For a GenericHitSkill, each target's hit animation is delayed by the skill's
				// HitDelay plus DELAY_ATTACK_TIME. It is only played on success.
				if(Skill is GenericHitSkill)
				{
					GenericHitSkill genericHitSkill = Skill as GenericHitSkill;
                    PlayerControl effectedPlayerControl = chosenEffect.Effected.CreatureGameObject.GetComponent<PlayerControl>();

					skillDelay = genericHitSkill.HitDelay + DELAY_ATTACK_TIME;
                    if(skillResult == SkillResult.SUCCESS)
                    {
	        			effectedPlayerControl.DoPrepGetHit();
                        effectedPlayerControl.ExecuteAction(BackStabAttack? BACKSTAB_GET_GIT : genericHitSkill.HitAnimationEventName, skillDelay);
                    }
				}

				Debug.Log("Effect success : " + skillResult + " for effect: " + chosenEffect);
				// Effects only start on success, and they run for the skill's execution time.
				if (skillResult == SkillResult.SUCCESS)
				{
					chosenEffect.Start(Skill.SkillExecutionTime);
				}
			}

		    if(skillResult == SkillResult.SUCCESS) 
            {
		        doEffectorAnimation(owner);
		    }
		}

		/// <summary>
		/// Builds a message of the form "&lt;owner&gt;'s &lt;skill&gt;" plus a phrase for SUCCESS,
		/// NO_TARGET or CANCELED. Any other result adds nothing. The message is appended to the
		/// chat found under the object named "BattleFieldManager".
		/// </summary>
		private void displayChatMessages() 
		{
			string skillResultString = string.Empty;

			switch(skillResult) {
				case SkillResult.SUCCESS:
				skillResultString = " was SUCCESSFUL";
				break;
				case SkillResult.NO_TARGET:
				skillResultString = " had NO TARGET";
				break;
				case SkillResult.CANCELED:
				skillResultString = " was CANCELED";
				break;
			}

			string animationResultMessage = owner.Name + "'s " + Skill.Name + skillResultString;
            GameObject.Find("BattleFieldManager").GetComponentInChildren<BattleFieldChat>().AppendConsoleMessage("[ARENA MANAGER]", animationResultMessage);
		}

		private void doParriedPlayersAnimation()
		{
		}

		private void doEffectorAnimation(GameCreature owner)
		{
			PlayerControl effectorPlayerControl = owner.CreatureGameObject.GetComponent<PlayerControl>();

		    // When every target parried (no effects, at least one parry) and the animation is not
		    // the deflected one, the caster plays no attack animation.
		    if(effects.Count == 0 && parriedCreatures.Count > 0 && effectorAttackAnimation != ActionFactory.DEFLECTED_EVENT_NAME) 
			{
			} else {

				// DoPrepAttack only runs if some target actually took an ATTACK or CRITICAL hit.
				if (successOffensiveAction)
				{
					effectorPlayerControl.DoPrepAttack();
				}

				effectorPlayerControl.ExecuteAction(effectorAttackAnimation, DELAY_ATTACK_TIME);
			}
		}
		
		public override string ToString()
		{
			return "Skill action : owner= " + owner + ", direction= " + direction + ", skill= " + Skill.Name + 
                " effects= " + effects.Count + " parried= " + parriedCreatures.Count;
		}
    }
}
