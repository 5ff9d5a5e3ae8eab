/*
 * Starts a clash between the local active player and the opponent named by the server. The
 * opponent is recorded on the turn manager, and both creatures' scene objects are passed to its
 * clash start.
 */
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.BattleRoom.Managers;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.UnityCommons.Network.Server;
using UnityEngine;

namespace CalvoTra.Duelingblades.BattleRoom.SM
{
	public class SM_START_CLASH_REQUEST : ServerRequestImpl<SM_START_CLASH> {
		private readonly BattleRoomCallbacks battleFieldCallbacks = DuelingBladesInjector.BattleRoomCallbacks;
		private readonly BattleField battleField = DuelingBladesInjector.BattleField;
		private readonly TurnManager turnManager = DuelingBladesInjector.TurnManager;
		private readonly CharactersDataContainer charDataContainer = DuelingBladesInjector.CharactersDataContainer;

		protected override void run(SM_START_CLASH serverPacket) {
			turnManager.LastClashingOponnent = serverPacket.OponentId;

			// OponentId is used directly as an index into the field's creature list.
			turnManager.ExecuteClashStart (charDataContainer.ActivePlayer.CreatureGameObject, battleField.Creatures[serverPacket.OponentId].CreatureGameObject);
		}
	}
}
