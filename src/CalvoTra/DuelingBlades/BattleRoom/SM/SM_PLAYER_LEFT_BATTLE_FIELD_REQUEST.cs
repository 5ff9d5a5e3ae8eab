/*
 * Binds a handler to the server packet for a player leaving the battle field; its run override
 * changes no state.
 */
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.Duelingblades.BattleRoom.SM
{
	public class SM_PLAYER_LEFT_BATTLE_FIELD_REQUEST : ServerRequestImpl<SM_PLAYER_LEFT_BATTLE_FIELD> {
		private readonly BattleField battleField = DuelingBladesInjector.BattleField;

		protected override void run(SM_PLAYER_LEFT_BATTLE_FIELD serverPacket) {
		}
	}
}
