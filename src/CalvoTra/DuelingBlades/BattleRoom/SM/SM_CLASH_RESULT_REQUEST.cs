/*
 * Handles the server's clash result packet by comparing the two scores and passing the win flags
 * and both raw scores to the turn manager.
 */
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
	/// <summary>
	/// Turns the clash scores into win flags for the turn manager.
	/// </summary>
	public class SM_CLASH_RESULT_REQUEST : ServerRequestImpl<SM_CLASH_RESULT> {
		private readonly ActionFactory actionFactory = DuelingBladesInjector.ActionFactory;
		private readonly BattleField battleField = DuelingBladesInjector.BattleField;
		/// <summary>
		/// Taken from the injector once, when this request object is constructed.
		/// </summary>
		private readonly TurnManager turnManager = DuelingBladesInjector.TurnManager;
		private CharactersDataContainer charDataContainer = DuelingBladesInjector.CharactersDataContainer;

		protected override void run(SM_CLASH_RESULT serverPacket) {
			// Equal scores leave both flags false, which passes a draw on.
			bool EnemyWon = serverPacket.OponentScore > serverPacket.PlayerScore;
			// At most one flag can be true: player 7 against opponent 5 gives ContestantWon true
			// and EnemyWon false.
			bool ContestantWon = serverPacket.PlayerScore > serverPacket.OponentScore;

			// Arguments go player first, then enemy, for both the flags and the scores; swapping
			// either pair would credit the wrong side.
			turnManager.ExecuteClashEnd(ContestantWon, EnemyWon, serverPacket.PlayerScore, serverPacket.OponentScore);
		}
	}
}
