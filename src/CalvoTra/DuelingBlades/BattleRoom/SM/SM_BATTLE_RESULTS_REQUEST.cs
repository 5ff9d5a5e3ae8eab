/*
 * Applies the end-of-battle result for the local player. The reward's BP is added and floored at
 * zero. A win, tie or loss is counted only for a normal-type battle in a lobby that reports
 * ranked, and winning or losing music plays. Creatures then play win or fall animations, the
 * camera turns to the victor, and the room callbacks broadcast the reward event.
 */
using CalvoTra.DuelingBlades.BattleLobby;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.UnityCommons.Network.Server;
using UnityEngine;

namespace CalvoTra.Duelingblades.BattleRoom.SM
{
	public class SM_BATTLE_RESULTS_REQUEST : ServerRequestImpl<SM_BATTLE_RESULTS> {
		private readonly BattleRoomCallbacks battleFieldCallbacks = DuelingBladesInjector.BattleRoomCallbacks;
		private readonly CharactersDataContainer charDataContainer = DuelingBladesInjector.CharactersDataContainer;
		private readonly BattleField battleField = DuelingBladesInjector.BattleField;
		private readonly BattleLobbyRoom battleLobby = DuelingBladesInjector.BattleLobbyRoom;
		private readonly MusicPlayerContainer musicPlayerContainer = DuelingBladesInjector.MusicPlayerContainer;

		protected override void run(SM_BATTLE_RESULTS serverPacket) {
			sbyte winnerIndex = serverPacket.WinnerId;
			PlayerCommonData playerCommonData = charDataContainer.ActivePlayer.PlayerCommonData;

			// Example: BP 10 with a reward of -15 gives -5, which the check below raises to 0.
			playerCommonData.Bp += serverPacket.Reward.Bp;

			bool isRankedFight = battleField.BattleType == BattleType.NORMAL;

			if (playerCommonData.Bp < 0) {
				playerCommonData.Bp = 0;
			}

			// A winner id of -1 is a tie: no music plays and DisplayPlayerAnimations returns
			// without animating.
			if (winnerIndex == -1) {
				if (isRankedFight && battleLobby != null && battleLobby.IsRankedBattle()) {
					charDataContainer.ActivePlayer.BattleStats.TiedBattle();
				}
			} else if (winnerIndex == charDataContainer.ActivePlayer.BattleInfo.BattlefieldCharIndex) {
				if (isRankedFight && battleLobby != null && battleLobby.IsRankedBattle()) {
					charDataContainer.ActivePlayer.BattleStats.WonBattle();
				}
				musicPlayerContainer.PlayWinningMusic();
			} else {
				if (isRankedFight && battleLobby != null && battleLobby.IsRankedBattle()) {
					charDataContainer.ActivePlayer.BattleStats.LostBattle();
				}
				musicPlayerContainer.PlayLoosingMusic();
			}
			
			DisplayPlayerAnimations(winnerIndex);
			battleFieldCallbacks.BroadcastBattleRewardEvent(winnerIndex, serverPacket.TimedOut, serverPacket.Reward);
		}

		/// <summary>
		/// Winner id is compared with each creature's position in the field's creature list; every
		/// creature needs a scene object with PlayerControl, and an object named Main Camera with
		/// CameraController must exist.
		/// </summary>
		private void DisplayPlayerAnimations(sbyte winnerId) {
			if(winnerId == -1) {
				return;
			}

			for (int i = 0; i < battleField.Creatures.Count; i++) {
				GameCreature currentCreature = battleField.Creatures[i];
				if (i == winnerId) {
					currentCreature.CreatureGameObject.GetComponent<PlayerControl>().DoWin();
				} else {
					currentCreature.CreatureGameObject.GetComponent<PlayerControl>().DoFall();
				}
			}

			GameObject.Find("Main Camera").GetComponent<CameraController>().LookAtVictor();
		}
	}
}
