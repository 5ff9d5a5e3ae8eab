/*
 * Tutorial handler that filters input through a TutorialRequestValidator and never contacts the
 * server. Moves and skills are queued only when the validator accepts the position or direction;
 * attacks become skill ATTACK_SKILL_ID and defend becomes skill CHARGE_SKILL_ID with direction 0.
 * GetMoveRequest and GetSkillRequest let tutorial logic inspect the first queued request of each
 * kind.
 */
using System.Linq;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.BattleRoom.PacketData;
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades.Skills.PacketData;
using CalvoTra.DuelingBlades.Tutorial;
using CalvoTra.UnityCommons.Analytics;
using UnityEngine;
using CalvoTra.DuelingBlades.DataContainers;

namespace CalvoTra.DuelingBlades.Player.Control {
	public class TutorialRequestHandler : RequestHandler {
		public static readonly int ATTACK_SKILL_ID = 1;
		public static readonly int CHARGE_SKILL_ID = 5;
		private readonly TutorialRequestValidator requestValidator;

		public TutorialRequestHandler( TutorialRequestValidator requestValidator, BattleField battleField, BattleRoomCallbacks battleRoomCallbacks, IServerConnectionService connectionService, AnalyticsService analyticsService, SkillData skillData)
			: base(battleField, battleRoomCallbacks, connectionService, analyticsService, skillData) {
			this.requestValidator = requestValidator;
		}

		protected TutorialRequestHandler() {
		}

		internal override bool RequestMove(Vector2 newPosition) {
			Debug.Log("Checking New Pos: "+ newPosition);
			bool didRequest;
			// The assignment inside the condition keeps the validator's verdict, so a false return
			// means nothing was queued.
			if (didRequest=requestValidator.ValidMove((newPosition))) {
				base.RequestMove(newPosition);
			}
			return didRequest;
		}

		internal override bool RequestSkill(int skillId, short direction) {
			bool didRequest;
			// Only the direction is checked; skillId is passed on unchanged.
			if (didRequest=requestValidator.ValidDirection(direction)) {
				base.RequestSkill(skillId, direction);
			}

			return didRequest;
		}

		public MoveActionRequest GetMoveRequest() {
			// Returns the first match in queue order, or null when no move is queued.
			return Requests.FirstOrDefault((r) => (r is MoveActionRequest)) as MoveActionRequest;
		}

		public virtual SkillActionRequest GetSkillRequest() {
			return Requests.FirstOrDefault((r) => (r is SkillActionRequest)) as SkillActionRequest;
		}

		/// <summary>
		/// Goes through this class's RequestSkill, so the attack direction is validated too.
		/// </summary>
		internal override bool RequestAttack(short direction) {
			return RequestSkill(ATTACK_SKILL_ID, direction);
		}
		internal override bool RequestDefend() {
			// Calls the base directly, skipping direction validation, and always reports success.
			base.RequestSkill(CHARGE_SKILL_ID, 0);
			return true;
		}

		/// <summary>
		/// Returns false without sending or broadcasting ACTIONS_REGISTERED.
		/// </summary>
		internal override bool SendRequestsToServer() {
			Debug.LogWarning("Nothing ahppened on send requests to server for requesthandler because its in tutorial mode!");
			return false;
		}
	}
}
