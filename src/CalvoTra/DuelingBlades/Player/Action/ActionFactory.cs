/*
 * Turns server-reported results into executable player actions on the battle field. A move result
 * becomes a MoveAction for the creature at the given id. A skill result becomes a SkillAction. To
 * build it, the per-target hit reports are folded into one list of effects, a list of parried
 * creatures, and a set of flags (critical, deflected, backstab, successful hit). The flags then
 * pick which animation the effector plays. The public fields are read without any checks, so they
 * must all be set before either create method is called.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.DuelingBlades.Skills.Effects;
using CalvoTra.DuelingBlades.Skills.PacketData;
using CalvoTra.UnityCommons.Analytics;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Player.Action
{
    /// <summary>
    /// Creates actions to be performed by players in execution mode (battle field).
    /// </summary>
    public class ActionFactory
    {
        /// <summary>
        /// Animation event names that replace a skill's own animation event in special hit cases;
        /// SkillAction also compares against DEFLECTED_EVENT_NAME.
        /// </summary>
        public static readonly string
            CRITICAL_ATTACK_EVENT_NAME = "DoCriticalAttack",
            BACKSTAB_ATTACK_EVENT_NAME = "DoBackStab",
            DEFLECTED_EVENT_NAME = "DoDeflected";

        public BattleField battleField;
        public SkillData skillData;
        public GlobalTimer timer;
        public AnalyticsService analyticsService;
        
        /// <summary>
        /// Skill id of the basic attack; only this skill switches to the critical animation on a
        /// critical hit.
        /// </summary>
        private static readonly int ATTACK_SKILL_ID = 1;

        public MoveAction createMoveAction(byte playerId, Vector2 newPosition)
        {
            GameCreature gameCreature = battleField.Creatures[playerId];
            return new MoveAction(gameCreature, newPosition);
        }

        /// <summary>
        /// Effects and parries are only collected when skillResult is SUCCESS. For any other result
        /// the lists stay empty, no flag is set, and the effector plays skill.AnimationEventName.
        /// </summary>
        public SkillAction createSkillAction(byte effectorId, int skillId, SkillResult skillResult, short direction, SkillEffectedInfo[] skillEffectedInfos)
        {
            GameCreature effector = battleField.Creatures[effectorId];
            Skill skill = skillData.SkillTemplates[skillId];

            // Starts as ATTACK and changes only when a target reports CRITICAL or DEFLECTED. The
            // final value depends on target order: [DEFLECTED, CRITICAL] ends as CRITICAL, while
            // [CRITICAL, DEFLECTED] ends as DEFLECTED.
            HitState hitState = HitState.ATTACK;
            bool backstabAttack = false;
            bool successfulAttack = false;


            List<Effect> effects = new List<Effect>();
            List<GameCreature> parriedCreatures = new List<GameCreature>();

            if(skillResult == SkillResult.SUCCESS) 
            {
                foreach (SkillEffectedInfo skillEffectedInfo in skillEffectedInfos)
                {
                    GameCreature currentLoopEffected = battleField.Creatures[skillEffectedInfo.EffectedPlayerId];

                    if(hitState != HitState.CRITICAL && skillEffectedInfo.HitState == HitState.CRITICAL)
                    {
                        hitState = HitState.CRITICAL;
                    }

                    // Parried and deflected targets get no effects. Every other hit state,
                    // including ATTACK and CRITICAL, contributes the target's effects and may set
                    // the backstab flag.
                    if(skillEffectedInfo.HitState == HitState.PARRY)
                    {
                        parriedCreatures.Add(currentLoopEffected);
                    } 
                    else if(skillEffectedInfo.HitState == HitState.DEFLECTED)
                    {
                        hitState = HitState.DEFLECTED;
                    }
                    else 
                    {
                        effects.AddRange(createEffectList(currentLoopEffected, skillEffectedInfo.EffectsInfo));
                        backstabAttack |= skillEffectedInfo.IsBackStabAttack;
                    }

                    // True if at least one target took an ATTACK or CRITICAL hit. SkillAction uses
                    // it to decide whether the effector prepares an attack.
                    successfulAttack |= skillEffectedInfo.HitState == HitState.ATTACK || skillEffectedInfo.HitState == HitState.CRITICAL;
                }
            }

            SkillAction skillAction = new SkillAction(effector, skill, skillResult, successfulAttack, direction, effects, parriedCreatures);
            // Balancing analytics are sent only when the config flag is on and the effector is the
            // active player, so each turn is logged once per client.
            if(GameConfig.GetBoolParam("LOG_GAME_BALANCING") && battleField.isActivePlayerId(effectorId)) 
            {
                analyticsService.LogTurnResult(effector.GetEquippedClass().ToString(), skill.Name, skillResult.ToString());
            }

            string effectorAttackAnimationEventName = string.Empty;

            // Animation priority: backstab first, then a critical on the basic attack, then the
            // skill's own event. A deflection, checked below, overrides all of these.
            if(backstabAttack)
            {
                effectorAttackAnimationEventName = BACKSTAB_ATTACK_EVENT_NAME;
                skillAction.BackStabAttack = true;
            }
            else if(hitState == HitState.CRITICAL && skill.SkillId == ATTACK_SKILL_ID)
            { 
                effectorAttackAnimationEventName = CRITICAL_ATTACK_EVENT_NAME;
            }
            else
            {
                effectorAttackAnimationEventName = skill.AnimationEventName;
            }

            // Checked after the others so it always wins. It also clears BackStabAttack so the
            // targets do not play the backstab hit animation.
            if(hitState == HitState.DEFLECTED)
            {
                effectorAttackAnimationEventName = DEFLECTED_EVENT_NAME;
                skillAction.BackStabAttack = false;
            }

            skillAction.setEffectorAttackAnimation(effectorAttackAnimationEventName);

            return skillAction;
        }

        /// <summary>
        /// Binds each packet-supplied effect to its target and to the shared timer in place. It
        /// then returns the same collection, so the SkillAction holds those very Effect objects.
        /// </summary>
        private IEnumerable<Effect> createEffectList(GameCreature effected, EffectsInfo effectsInfo)
        {
            foreach (Effect effect in effectsInfo.Effects)
            {
                effect.SetEffected(effected);
                effect.SetGlobalTimer(timer);
            }

            return effectsInfo.Effects;
        }
    }
}
