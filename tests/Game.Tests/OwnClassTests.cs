using System.Collections.Generic;
using CalvoTra.DuelingBlades.BattleLobby;
using CalvoTra.DuelingBlades.GUIUtility;
using CalvoTra.DuelingBlades.Items.PacketData;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.DuelingBlades.Injection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The game's own classes that were missing, as the started game runs them.
	/// </summary>
	[Collection("World")]
	public class OwnClassTests
	{
		private readonly GameWorld world;

		public OwnClassTests(GameWorld world)
		{
			this.world = world;
		}

		/// <summary>
		/// The inn's controller without the inn scene's widgets, which aren't written.
		/// </summary>
		private class InnWithoutScene : InnMenuController
		{
			public int Inits;

			public override void Init()
			{
				Inits++;
			}
		}

		[Fact]
		public void EnablingAGuiSwitchesScreensAndTellsTheServer()
		{
			GUIManager guiManager = GameObject.Find("GUIManager").GetComponent<GUIManager>();
			GUIStateService guiState = DuelingBladesInjector.GUIStateService;
			MainMenuGUIConnector mainMenu = Object.FindObjectOfType<MainMenuGUIConnector>();

			InnWithoutScene inn = null;
			guiManager.EnableGUI<InnWithoutScene>(controller => inn = controller);
			world.RunUntil(() => world.Server.Account.GuiState == GUIType.Inn);
			Assert.Equal(GUIType.Inn, guiState.ActiveGUI);
			Assert.True(inn.EnabledGUI);
			Assert.False(mainMenu.EnabledGUI);

			guiManager.EnableGUI<MainMenuGUIConnector>();
			world.RunUntil(() => world.Server.Account.GuiState == GUIType.MainMenu);
			Assert.True(mainMenu.EnabledGUI);
			Assert.False(inn.EnabledGUI);
			guiManager.EnableGUI<InnWithoutScene>(true);
			Assert.True(mainMenu.EnabledGUI);
			Assert.Equal(1, inn.Inits);
			guiManager.EnableGUI<MainMenuGUIConnector>();
		}
	
		[Fact]
		public void ThePlayerIdFromTheWireIsAValueKey()
		{
			GamePlayer player = DuelingBladesInjector.CharactersDataContainer.ActivePlayer;
			PlayerId sameIdOtherPicture = new PlayerId(world.Server.Account.UserId, world.Server.Account.PlatformType, "http://127.0.0.1/other.png");
			Dictionary<PlayerId, string> names = new Dictionary<PlayerId, string> { { player.Id, player.Name } };

			Assert.True(player.Id == sameIdOtherPicture);
			Assert.Equal("Hero", names[sameIdOtherPicture]);
			Assert.False(player.Id == PlayerId.NULL_PLAYER_ID);
			Assert.Equal(world.Server.Account.PlatformType + ":" + world.Server.Account.UserId, player.Id.ToString());
		}

		[Fact]
		public void TheLobbyKnowsItsMasterWhoIsReadyAndWhetherTheBattleIsRanked()
		{
			BattleLobbyRoom room = DuelingBladesInjector.BattleLobbyRoom;
			GamePlayer player = DuelingBladesInjector.CharactersDataContainer.ActivePlayer;
			GamePlayer opponent = DuelingBladesInjector.PlayerFactory.CreateGamePlayer(new PlayerId(77, player.Id.PlatformType, ""), "Rival", 3,
				Gender.FEMALE, PlayerClass.NOVICE, 0, new List<EquippedTemplateInfo>());
			room.SetBattleRoomMemberInfos(new List<BattleLobbyMember> { new BattleLobbyMember(1, false, player, true), new BattleLobbyMember(0, false, opponent, false) });
			try
			{
				Assert.True(room.GetMasterId() == opponent.Id);
				Assert.Same(opponent, room.GetPlayerByCharId(new PlayerId(77, player.Id.PlatformType, "")));
				room.SetReadyPlayer(player.Id);
				Assert.False(room.IsAllPlayersready());
				room.SetReadyPlayer(opponent.Id);
				Assert.True(room.IsAllPlayersready());
				room.SetPlayersNotReady();
				Assert.False(room.IsAllPlayersready());

				room.SameOpponentCount24h = 4;
				Assert.True(room.IsRankedBattle());
				room.SameOpponentCount24h = 5;
				Assert.False(room.IsRankedBattle());
			}
			finally
			{
				room.ClearBattleLobbyInfo();
			}
			Assert.Null(room.GetMasterId());
		}
	}
}
