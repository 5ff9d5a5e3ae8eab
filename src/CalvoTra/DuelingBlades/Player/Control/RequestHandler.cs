/*
 * Collects the local player's action requests for the current turn in an ordered list and sends
 * them to the server stamped with the battlefield's turn id. Input code calls the Request* methods
 * to append typed requests, and subclasses can override them to filter or redirect requests.
 * InitNewTurn raises the TurnId shared on BattleField and empties the list, so it should run
 * before a new turn's requests are gathered. RequestHandlerFactory builds handlers from whatever
 * its public fields hold at call time.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.BattleRoom.PacketData;
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades.Skills.PacketData;
using CalvoTra.UnityCommons.Analytics;
using UnityEngine;
using CalvoTra.DuelingBlades.DataContainers;

namespace CalvoTra.DuelingBlades.Player.Control {
	
	public class RequestHandler {

		private readonly BattleField battleField;
		private readonly BattleRoomCallbacks battleRoomCallbacks;
		private readonly IServerConnectionService connectionService;
		private readonly AnalyticsService analyticsService;

		/// <summary>
		/// Kept in insertion order, so RemoveLastRequest undoes the newest one; duplicates are
		/// kept, so two move requests both stay queued.
		/// </summary>
		public List<ActionRequest> Requests = new List<ActionRequest>();
		private readonly SkillData skillData;

		public RequestHandler(BattleField battleField, BattleRoomCallbacks battleRoomCallbacks, IServerConnectionService connectionService, AnalyticsService analyticsService, SkillData skillData) {
			this.battleField = battleField;
			this.battleRoomCallbacks = battleRoomCallbacks;
			this.connectionService = connectionService;
			this.analyticsService = analyticsService;
			this.skillData = skillData;
		}

		/// <summary>
		/// Leaves every dependency field null, so only the list-based members work on an instance
		/// built this way.
		/// </summary>
		protected RequestHandler() {
		}

		/// <summary>
		/// The base version always queues and returns true; the bool tells callers whether the
		/// request was accepted, which overrides use to reject input.
		/// </summary>
		internal virtual bool RequestMove(Vector2 newPosition){
			Debug.Log ("Request move locaiton : " + newPosition);
			Requests.Add (new MoveActionRequest(newPosition));
			return true;
		}

		internal virtual bool RequestAttack(short direction) {
			Debug.Log ("attack direction = " + direction);
			Requests.Add (new AttackActionRequest(direction));
			return true;
		}

		internal virtual bool RequestSkill(int skillId, short direction) {
			Debug.Log ("skill request id: " + skillId + ", direction: " + direction);
			Requests.Add (new SkillActionRequest(skillId, direction));
			return true;
		}

		internal virtual bool RequestDefend() {
			Requests.Add (new DefendActionRequest());
			return true;
		}
		
		internal bool HasRequests() {
			return Requests.Count > 0;
		}

		internal int RequestsCount() {
			return Requests.Count;
		}

		/// <summary>
		/// Increments before clearing, so requests gathered afterwards are sent with the new id,
		/// e.g. TurnId 4 becomes 5.
		/// </summary>
		internal void InitNewTurn() {
			battleField.TurnId++;
			ClearRequests();
		}

		/// <summary>
		/// On an empty list this does nothing instead of throwing.
		/// </summary>
		internal void RemoveLastRequest() {
			int numOfRequests = Requests.Count; 
			if (numOfRequests > 0) {
				Requests.RemoveAt(numOfRequests - 1);
			}
		}

		internal void ClearRequests() {
			Requests.Clear();
		}

		/// <summary>
		/// Broadcasts ACTIONS_REGISTERED before passing the list to the connection service, and
		/// does not clear it; the list stays until InitNewTurn or ClearRequests.
		/// </summary>
		internal virtual bool SendRequestsToServer() {
			Debug.Log("sending request to server");
			battleRoomCallbacks.BroadcastBattleFieldEvent(BattleFieldEvent.ACTIONS_REGISTERED);
			connectionService.SendRequestsToServer(Requests, battleField.TurnId);
			return true;
		}

		/// <summary>
		/// Linear scan that returns true as soon as any move request is found, whatever its target.
		/// </summary>
		internal bool hasMoveAction() {
			foreach (ActionRequest actionRequest in Requests) {
				if (actionRequest is MoveActionRequest) {
					return true;
				}
			}
			return false;
		}

		internal bool hasSkillAction() {
			foreach (ActionRequest actionRequest in Requests) {
				if (actionRequest is SkillActionRequest) {
					return true;
				}
			}
			return false;
		}


	}


	/// <summary>
	/// Each create call passes the current field values, so the fields must be assigned before a
	/// handler is requested.
	/// </summary>
	public class RequestHandlerFactory : IRequestHandlerFactory {
		public BattleField battleField;
		public BattleRoomCallbacks battleRoomCallbacks;
		public IServerConnectionService serverConnectionService;
		public AnalyticsService analyticsService;
		public SkillData skillData;


		public RequestHandlerFactory() {
		}

		public RequestHandler createRequesthandler() {
			return new RequestHandler(battleField, battleRoomCallbacks, serverConnectionService, analyticsService, skillData);
		}

		/// <summary>
		/// Same dependencies as the normal handler plus the validator that gates tutorial input.
		/// </summary>
		public TutorialRequestHandler createTutorialRequestHandler(Tutorial.TutorialRequestValidator requestValidator) {
			return new TutorialRequestHandler(requestValidator, battleField, battleRoomCallbacks, serverConnectionService, analyticsService, skillData);
		}

	
	}
}
