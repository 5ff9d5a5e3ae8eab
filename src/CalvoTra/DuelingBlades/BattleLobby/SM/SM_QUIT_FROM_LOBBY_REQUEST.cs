/*
 * Marks the room as out of the lobby on every quit packet. The full teardown runs only while the
 * lobby GUI is active: it reports the quit reason, clears the room, destroys loaded players and
 * switches to the main menu.
 */
using CalvoTra.DuelingBlades.BattleLobby.GUI;
using CalvoTra.DuelingBlades.BattleLobby;
using CalvoTra.DuelingBlades.GUIUtility;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.UnityCommons.Network.Server;
using UnityEngine;

namespace CalvoTra.Duelingblades.BattleLobby.SM
{
	public class SM_QUIT_FROM_LOBBY_REQUEST : ServerRequestImpl<SM_QUIT_FROM_LOBBY>
	{
		private readonly BattleLobbyCallbacks battleLobbyCallbacks = DuelingBladesInjector.BattleLobbyCallbacks;
		private readonly BattleLobbyRoom battleLobbyRoom = DuelingBladesInjector.BattleLobbyRoom;
		private readonly GUIStateService guiState = DuelingBladesInjector.GUIStateService;
		private readonly CharactersDataContainer charDataContainer = DuelingBladesInjector.CharactersDataContainer;
		
		protected override void run (SM_QUIT_FROM_LOBBY serverPacket)
		{
			// Set unconditionally, so a later lobby-info packet will run the lobby loading again.
			battleLobbyRoom.IsInLobby = false;
			
			if(guiState.ActiveGUI == GUIType.Lobby){
				// Raised before the room is cleared, so it still holds member data when the
				// callback runs.
				battleLobbyCallbacks.QuitBattleLobbyReceived (serverPacket.quitReason);
				battleLobbyRoom.ClearBattleLobbyInfo();
				
				charDataContainer.DestroyLoadedPlayers();
				
				// Requires an active object named GUIManager, as in the lobby-info handler.
				GameObject.Find("GUIManager").GetComponent<GUIManager>().EnableGUI<MainMenuGUIConnector> (false);
			}
		}
	}
}
