/*
 * Applies one turn's server results. Each creature's move results become move actions, and its
 * skill results are split into skills that run before moves and those that run after. Its effect
 * updates become affecting skills plus effects bound to that creature and the global timer. The
 * turn manager then runs costs, early skills, moves, static object removal, turn finalizing, late
 * skills and caltrop spawning, in that order.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.BattleRoom.Managers;
using CalvoTra.DuelingBlades.BattleRoom.PacketData;
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Player.Action;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.DuelingBlades.Skills.Effects;
using CalvoTra.DuelingBlades.Skills.PacketData;
using CalvoTra.UnityCommons.Analytics;
using CalvoTra.UnityCommons.Network.Server;
using UnityEngine;

namespace CalvoTra.Duelingblades.BattleRoom.SM
{
	public class SM_TURN_RESULTS_REQUEST : ServerRequestImpl<SM_TURN_RESULTS> {
		private readonly ActionFactory actionFactory = DuelingBladesInjector.ActionFactory;
		private readonly BattleField battleField = DuelingBladesInjector.BattleField;
		private readonly TurnManager turnManager = DuelingBladesInjector.TurnManager;
		private readonly SkillData SkillData= DuelingBladesInjector.SkillData;
		private readonly AnalyticsService analyticsService = DuelingBladesInjector.AnalyticsService;
		private readonly GlobalTimer timer = DuelingBladesInjector.GlobalTimer;

		protected override void run(SM_TURN_RESULTS serverPacket) {
			// One turn is consumed per packet, before any result is processed.
			battleField.TurnsLeft--;

			List<Action> moveActions = new List<Action>();
			List<Action> skillActions = new List<Action>();
			List<Action> skillActionsAfterMove = new List<Action>();

			List<TurnResultUpdate> listOfTurnResultsUpdates = new List<TurnResultUpdate>();
			List<Effect> creatureEffects = new List<Effect>();

			turnManager.ExecuteUnHidePlayers();

			foreach (TurnResult turnResults in serverPacket.TurnResults) {
				// PlayerId doubles as the index into the field's creature list.
				GameCreature gameCreature = battleField.Creatures[turnResults.PlayerId];

				// store and execute action results
				foreach (ActionResult actionResult in turnResults.Actions) {
					if (actionResult is MoveActionResult) {

						MoveActionResult moveActionResult = actionResult as MoveActionResult;
						MoveAction moveAction = actionFactory.createMoveAction(turnResults.PlayerId, moveActionResult.NewPosition);
						moveAction.setDmgDuringMovement(moveActionResult.DmgDuringMovement);
						moveActions.Add(moveAction);
						// Only the local player's moves are logged to analytics, with the loaded
						// scene name.
						if(battleField.isActivePlayerId(turnResults.PlayerId)){
							analyticsService.LogMove(Application.loadedLevelName, moveActionResult.NewPosition);
						}
					} else if (actionResult is SkillActionResult) {
						SkillActionResult skillActionResult = actionResult as SkillActionResult;
						Action skillAction = createSkillAction(turnResults, skillActionResult);
						// Factory results that are not SkillAction, or not flagged to run before
						// moving, go to the after-move list.
						if (skillAction is SkillAction && ((SkillAction)skillAction).isExecuteBeforeMove()) {
							skillActions.Add(skillAction);
						} else {
							skillActionsAfterMove.Add(skillAction);
						}
					}
				}

				// store effects
				List<AffectingSkill> affectingSkills = new List<AffectingSkill>();
				foreach (EffectStatusUpdate effectStatus in turnResults.Effects) {
					Skill skillTemplate = SkillData.SkillTemplates[effectStatus.SkillId];
					// Effect updates whose template has no duration effects are dropped entirely:
					// no affecting skill and none of their effects are recorded.
					if(skillTemplate.DurationEffects == null){
						continue;
					}
					affectingSkills.Add(new AffectingSkill(skillTemplate, effectStatus.RemainingDuration));

					foreach (Effect effect in effectStatus.EffectInfo.Effects) {
						effect.SetEffected(gameCreature);
						effect.SetGlobalTimer(timer);
						creatureEffects.Add(effect);
					}
				}
				// One update per creature is added even when it has no affecting skills, carrying
				// its current EP for the cost step.
				listOfTurnResultsUpdates.Add(new TurnResultUpdate(turnResults.PlayerId, turnResults.CurrentEp, affectingSkills));
			}

			// Costs are consumed before any skill or move runs.
			turnManager.ExecuteConsumeCostActions(listOfTurnResultsUpdates);

			// execute collected results
			turnManager.ExecuteSkillActions(skillActions);
			turnManager.ExecuteMoveActions(moveActions);
			turnManager.ExecuteRemoveStaticObjects();

			// Finalizing uses the per-creature updates and collected effects after moves and
			// static object removal, but before after-move skills and new caltrops.
			turnManager.ExecuteFinalizeTurn(listOfTurnResultsUpdates, creatureEffects);

			turnManager.ExecuteSkillActions(skillActionsAfterMove);
			turnManager.ExecuteSpawnCaltrop();
		}

		private Action createSkillAction(TurnResult turnResult, SkillActionResult skillActionResult) {
			return actionFactory.createSkillAction(turnResult.PlayerId, skillActionResult.SkillId, skillActionResult.SkillResult, skillActionResult.Rotation, skillActionResult.SkillResultInfo);
		}
	}
}
