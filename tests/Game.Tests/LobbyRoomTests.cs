using System.Collections.Generic;
using System.Linq;
using CalvoTra.DuelingBlades.BattleLobby;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.DuelingBlades.GUIUtility;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.Duelingblades.Chat;
using CalvoTra.Duelingblades.Network;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The lobby room of an ally duel, driven through the server calls the lobby screen's buttons
	/// make (LobbyController). The lobby screen itself can't load (its characters need the
	/// unwritten character prefab), so the room is marked as already in the lobby, as after its
	/// loading, and SM_LOBBY_INFO only fills the room.
	/// </summary>
	[Collection("World")]
	public class LobbyRoomTests
	{
		private readonly GameWorld world;
		private readonly BattleLobbyRoom room = DuelingBladesInjector.BattleLobbyRoom;
		private readonly BattleField battleField = DuelingBladesInjector.BattleField;
		private readonly GUIStateService guiState = DuelingBladesInjector.GUIStateService;
		private readonly IServerConnectionService connection = DuelingBladesInjector.IServerConnectionService;
		private readonly PlayerId allyId = new PlayerId(4242, PlatformType.DEVEVELOPER_TESTING, "");

		public LobbyRoomTests(GameWorld world)
		{
			this.world = world;
		}

		private GamePlayer Player { get { return DuelingBladesInjector.CharactersDataContainer.ActivePlayer; } }

		private Account Account { get { return world.Server.Account; } }

		private BattleLobbyMember Member(PlayerId id)
		{
			return room.BattleRoomMembersInfo.Single(m => m.Player.Id == id);
		}

		/// <summary>
		/// The main menu's ally duel with an ally of the account; it accepts and the room fills.
		/// </summary>
		private void EnterAllyDuel()
		{
			lock (Account)
			{
				if (!Account.Allies.Any(a => a.UserId == allyId.PlatformId))
				{
					Account.Allies.Add(new Ally { UserId = allyId.PlatformId, PlatformType = allyId.PlatformType, Name = "Duelist", Level = 12, Bp = 120 });
				}
			}
			room.IsInLobby = true;
			connection.RequestAllyDuel(allyId);
			world.RunUntil(() => room.BattleRoomMembersInfo.Count == 2);
		}

		private void LeaveWorldAtMainMenu()
		{
			room.ClearBattleLobbyInfo();
			room.IsInLobby = false;
			Account.Lobby = null;
			Account.Battle = null;
			battleField.Creatures.Clear();
			battleField.BattleFieldInitialized = false;
			if (guiState.ActiveGUI != GUIType.MainMenu)
			{
				GameObject.Find("GUIManager").GetComponent<GUIManager>().EnableGUI<MainMenuGUIConnector>(false);
			}
		}

		[Fact]
		public void TheMasterPicksAFieldBothReadyAndTheStartGoesToTheBattlefield()
		{
			try
			{
				EnterAllyDuel();
				Assert.True(room.GetMasterId() == Player.Id);
				Assert.Equal(1, Member(allyId).Position);
				Assert.False(Member(Player.Id).IsReady || Member(allyId).IsReady);
				Assert.Equal(1, room.BattleFieldId);
				Assert.True(Account.Lobby.PlayerIsMaster);
				Assert.Equal(allyId.PlatformId, Account.Lobby.Opponent.UserId);

				// Ready: the player, then the stand-in ally.
				connection.SendPlayerReady();
				world.RunUntil(() => room.IsAllPlayersready());
				Assert.True(Account.Lobby.PlayerReady && Account.Lobby.OpponentReady);

				// Another field: everyone unready on both sides.
				connection.BattleFieldSelected(2);
				world.RunUntil(() => room.BattleFieldId == 2);
				Assert.False(Member(Player.Id).IsReady || Member(allyId).IsReady);
				Assert.Equal(2, Account.Lobby.BattleFieldId);
				Assert.False(Account.Lobby.PlayerReady || Account.Lobby.OpponentReady);

				connection.SendPlayerReady();
				world.RunUntil(() => room.IsAllPlayersready());
				connection.StartBattle();
				world.RunUntil(() => battleField.BattleFieldTemplate != null && battleField.BattleFieldTemplate.Id == 2
					&& battleField.Creatures.Count == 2);
				Assert.Equal(2, Account.Battle.BattleFieldId);
				Assert.Same(Player, battleField.Creatures[0]);
				// The ally is the opponent, with its own name and level, in the lobby's type.
				GamePlayer ally = Assert.IsType<GamePlayer>(battleField.Creatures[1]);
				Assert.Equal("Duelist", ally.Name);
				Assert.Equal(12, ally.PlayerCommonData.Level);
				Assert.Equal(BattleType.NORMAL, battleField.BattleType);
				// Leaving for the field unreadies the room, for the return to the lobby.
				Assert.False(Member(Player.Id).IsReady || Member(allyId).IsReady);
			}
			finally
			{
				LeaveWorldAtMainMenu();
			}
		}

		[Fact]
		public void ChatComesBackTheKickedAllyLeavesAndQuitReturnsToTheMainMenu()
		{
			List<string> messages = new List<string>();
			System.Action<byte, string, string> listener = (type, message, sender) => messages.Add(type + ":" + sender + ":" + message);
			DuelingBladesInjector.BattleLobbyCallbacks.OnBattleLobbyMessageEvent += listener;
			try
			{
				EnterAllyDuel();
				connection.SendMessageToBattleLobby("hello");
				world.RunUntil(() => messages.Count == 1);
				Assert.Equal(new KeyValuePair<ChatType, string>(ChatType.LOBBY, "hello"), Handlers.LastChatReceived);
				Assert.Equal("0:" + Account.Name + ":hello", messages[0]);

				// The lobby stats the screen asks for: battles against this ally in the last 24 hours,
				// and the ally's stats with them.
				Account.BattlesAgainst24h[Account.Lobby.Opponent.UserId] = CalvoTra.DuelingBlades.Config.GameConfig.GetIntParam("MAX_RANKED_BATTLES_24H");
				connection.requestBattleRewardMod();
				world.RunUntil(() => room.SameOpponentCount24h > 0);
				Assert.Equal(Account.BattlesAgainst24h[Account.Lobby.Opponent.UserId], room.SameOpponentCount24h);
				Assert.Equal(100, room.RewardModifierPercent);
				Assert.Equal(Account.Lobby.Opponent.Level, Member(allyId).Player.PlayerCommonData.Level);
				Account.BattlesAgainst24h.Clear();

				string allyName = Member(allyId).Player.Name;
				connection.KickPlayer(allyId);
				world.RunUntil(() => room.BattleRoomMembersInfo.Count == 1);
				Assert.Equal("2::" + allyName, messages[1]);
				Assert.True(room.GetMasterId() == Player.Id);
				Assert.Null(Account.Lobby.Opponent);

				// The lobby screen would be the active GUI; SM_QUIT_FROM_LOBBY clears the room
				// and brings the main menu back only then.
				guiState.SetActiveGUI(GUIType.Lobby);
				connection.QuitLobby();
				world.RunUntil(() => !room.IsInLobby && guiState.ActiveGUI == GUIType.MainMenu);
				Assert.Empty(room.BattleRoomMembersInfo);
				Assert.Equal(0, room.BattleFieldId);
				Assert.Null(Account.Lobby);
			}
			finally
			{
				DuelingBladesInjector.BattleLobbyCallbacks.OnBattleLobbyMessageEvent -= listener;
				LeaveWorldAtMainMenu();
			}
		}
	}
}
