/*
 * Turns a server batch of per-creature action results into client actions and hands them to the
 * turn manager. Hidden players are unhidden first. Each move result becomes a move action carrying
 * its damage taken while moving, and each skill result becomes a skill action through the factory.
 * All moves are queued before all skills, and static objects are removed last.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.BattleRoom.Managers;
using CalvoTra.DuelingBlades.BattleRoom.PacketData;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Player.Action;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.DuelingBlades.Skills.PacketData;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.Duelingblades.BattleRoom.SM
{
	public class SM_EXECUTE_ACTIONS_REQUEST : ServerRequestImpl<SM_EXECUTE_ACTIONS> {
		private readonly ActionFactory actionFactory = DuelingBladesInjector.ActionFactory;
		private readonly BattleField battleField = DuelingBladesInjector.BattleField;
		private readonly TurnManager turnManager = DuelingBladesInjector.TurnManager;

		protected override void run(SM_EXECUTE_ACTIONS serverPacket) {
			List<Action> moveActions = new List<Action>();
			List<Action> skillActions = new List<Action>();

			turnManager.ExecuteUnHidePlayers();

			foreach (CreatureActionsResult playerActionResult in serverPacket.ActionsResult) {
				foreach (ActionResult actionResult in playerActionResult.Actions) {
					// Results of any other type are ignored.
					if (actionResult is MoveActionResult) {
						MoveActionResult moveActionResult = actionResult as MoveActionResult;
						MoveAction moveAction = actionFactory.createMoveAction(playerActionResult.PlayerId, moveActionResult.NewPosition);
						moveAction.setDmgDuringMovement(moveActionResult.DmgDuringMovement);
						moveActions.Add(moveAction);
					} else if (actionResult is SkillActionResult) {
						Action skillAction = createSkillAction(playerActionResult.PlayerId, actionResult as SkillActionResult);
						skillActions.Add(skillAction);
					}
				}
			}
			// Unlike turn results, every skill here runs after all moves, with no before-move
			// split.
			turnManager.ExecuteMoveActions(moveActions);
			turnManager.ExecuteSkillActions(skillActions);

			turnManager.ExecuteRemoveStaticObjects();
		}

		/// <summary>
		/// Unpacks the skill result's id, outcome, rotation and extra info into the factory call.
		/// </summary>
		private Action createSkillAction(byte playerId, SkillActionResult skillActionResult) {
			return actionFactory.createSkillAction(playerId, skillActionResult.SkillId, skillActionResult.SkillResult, skillActionResult.Rotation, skillActionResult.SkillResultInfo);
		}
	}
}
