/*
 * A loading task that holds a lobby controller and, at its post-loading step, has that controller
 * set up the lobby players.
 */
using CalvoTra.UnityCommons.Util.Loading;
using UnityEngine;

namespace CalvoTra.DuelingBlades.BattleLobby
{
	public class InitializeLobbyTask : ILoadingTask, IPostLoadingTask
	{
		private const string GUI_MANAGER_OBJECT_NAME = "GUIManager";

		private readonly LobbyController lobbyController;

		public InitializeLobbyTask(LobbyController lobbyController)
		{
			this.lobbyController = lobbyController;
		}

		public void StartPostLoadingTask()
		{
			lobbyController.InitializeLobbyPlayers();
		}
	}
}
