/*
 * Handles the server's go-to-battlefield packet. It records the battle type, looks up the
 * battlefield template by the packet's id, sets up the battlefield with the packet's turn data and
 * a ranked flag, marks lobby players not ready and asks the lobby callbacks to switch to the
 * template's scene. If a "BattleFieldManager" object with a mini-game starter exists, its score is
 * then reported and the clash may be forced to end. Its collaborators are taken from the injector
 * when the handler is created.
 */
using CalvoTra.DuelingBlades.BattleLobby;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.Duelingblades.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;
using UnityEngine;

namespace CalvoTra.Duelingblades.BattleLobby.SM
{
	public class SM_GO_TO_BATTLE_FIELD_REQUEST : ServerRequestImpl<SM_GO_TO_BATTLE_FIELD>
	{
        private const string CONFIG_MAX_RANKED_BATTLES_24H = "MAX_RANKED_BATTLES_24H";

		private BattleFieldData battleFieldData = DuelingBladesInjector.BattleFieldData;
		private BattleField battleField = DuelingBladesInjector.BattleField;
		private BattleLobbyRoom battleLobby = DuelingBladesInjector.BattleLobbyRoom;
		private BattleRoomCallbacks battleRoomCallbacks = DuelingBladesInjector.BattleRoomCallbacks;
		private BattleLobbyCallbacks battleLobbyCallbacks = DuelingBladesInjector.BattleLobbyCallbacks;
		private IServerConnectionService serverConnection = DuelingBladesInjector.IServerConnectionService;

		protected override void run(SM_GO_TO_BATTLE_FIELD serverPacket)
		{
		    battleField.BattleType = serverPacket.BattleType;
		    BattleFieldTemplate template = battleFieldData.BattleFieldTemplates[serverPacket.Id];

			// With a configured maximum of 3, a count of 2 gives true and a count of 3 gives
			// false.
			bool rankedBattleAvailable = battleLobby.SameOpponentCount24h < GameConfig.GetIntParam(CONFIG_MAX_RANKED_BATTLES_24H); 
			
			// The negated Rejoin flag is passed, so a rejoin passes false for that argument.
			battleField.SetUpBattleField(template, serverPacket.CurrentTurn, 
                serverPacket.TurnsLeft, serverPacket.ActionChooseTime, !serverPacket.Rejoin,
                rankedBattleAvailable);

			battleLobby.SetPlayersNotReady();
			battleLobbyCallbacks.GoToBattleField(template.SceneName, template.DisplayName);

            // Find returns null when no object has this name, and the score handling is then
            // skipped.
            GameObject batldfieldManager = GameObject.Find("BattleFieldManager");
            if (batldfieldManager != null)
            {
                MiniGameStarter miniGameStarter = batldfieldManager.GetComponentInChildren<MiniGameStarter>();
                if (miniGameStarter != null)
                {
                    // An undefined score sends nothing and keeps the clash going; a game still in
                    // progress sends nothing but still ends the clash unless the server says one is
                    // in progress.
                    int mingGameScore = miniGameStarter.Score;
                    if (mingGameScore != MiniGameStarter.MINIGAME_SCORE_UNDEFINED_GAME_IN_PROGRESS)
                    {
                        if (mingGameScore != MiniGameStarter.MINIGAME_SCORE_UNDEFINED)
                        {
                            serverConnection.SendClashGameScore(mingGameScore);
                        }
                    }
               
                    if(mingGameScore != MiniGameStarter.MINIGAME_SCORE_UNDEFINED && !serverPacket.ClashInProgress)
                    {
                        battleRoomCallbacks.ForceEndClash();
                    }
                }
            }
		}
	}
}
