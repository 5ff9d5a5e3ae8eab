/*
 * Handles a battlefield selection by clearing every member's ready state, storing the new
 * battlefield id and broadcasting it.
 */
using CalvoTra.DuelingBlades.BattleLobby.GUI;
using CalvoTra.DuelingBlades.BattleLobby;
using CalvoTra.DuelingBlades.Injection;

using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.Duelingblades.BattleLobby.SM
{
	internal class SM_SELECT_BATTLE_FIELD_REQUEST : ServerRequestImpl<SM_SELECT_BATTLE_FIELD>
	{
		private BattleLobbyCallbacks battleLobbyCallbacks = DuelingBladesInjector.BattleLobbyCallbacks;
		private BattleLobbyRoom battleLobby = DuelingBladesInjector.BattleLobbyRoom;
		
		protected override void run (SM_SELECT_BATTLE_FIELD serverPacket)
		{
			// Ready flags are reset before the broadcast, so listeners already see every player as
			// not ready.
			battleLobby.SetPlayersNotReady ();
			battleLobby.BattleFieldId = serverPacket.BattleFieldId;
			battleLobbyCallbacks.BroadcastBattleFieldSelected (serverPacket.BattleFieldId);
		}
	}
}
