/*
 * Handles the server's player-ready packet by updating the lobby room taken from the injector,
 * then notifying the lobby GUI listeners.
 */
using CalvoTra.DuelingBlades.BattleLobby.GUI;
using CalvoTra.DuelingBlades.BattleLobby;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.UnityCommons.Network.Server;


namespace CalvoTra.Duelingblades.BattleLobby.SM
{
	/// <summary>
	/// Marks one player ready and asks the lobby GUI to refresh.
	/// </summary>
	public class SM_LOBBY_PLAYER_READY_REQUEST : ServerRequestImpl<SM_LOBBY_PLAYER_READY>
	{	
		private readonly BattleLobbyCallbacks battleLobbyCallbacks = DuelingBladesInjector.BattleLobbyCallbacks;
		private readonly BattleLobbyRoom battleLobbyRoom = DuelingBladesInjector.BattleLobbyRoom;
		
		protected override void run (SM_LOBBY_PLAYER_READY serverPacket)
		{
			battleLobbyRoom.SetReadyPlayer (serverPacket.PlayerId);
			// Fired after the room update so listeners that read the room see the new ready state.
			battleLobbyCallbacks.BattleLobbyRoomInfoReceived();
		}
	}
}
