using System.Collections.Generic;
using System.Linq;
using CalvoTra.DuelingBlades.BattleLobby;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.GUIUtility;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.DuelingBlades.Popup_Window.Options.Buttons;
using CalvoTra.DuelingBlades.Shutdown;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Asking for a quick battle from the main menu's connector: the checks before it, and the
	/// search the stand-in server starts and cancels. Entering the lobby itself needs the
	/// characters' prefab (its PlayerControl), which isn't written.
	/// </summary>
	[Collection("World")]
	public class LobbyTests
	{
		private readonly GameWorld world;
		private readonly BattleLobbyRoom room = DuelingBladesInjector.BattleLobbyRoom;
		private readonly GUIStateService guiState = DuelingBladesInjector.GUIStateService;

		public LobbyTests(GameWorld world)
		{
			this.world = world;
			// A popup another test left up would hide the ones these checks open.
			DuelingBladesInjector.PopupService.ClearPopupQueue();
			DuelingBladesInjector.PopupService.CloseDisplayedPopup();
		}

		private GamePlayer Player { get { return DuelingBladesInjector.CharactersDataContainer.ActivePlayer; } }

		private Account Account { get { return world.Server.Account; } }

		private MainMenuGUIConnector MainMenu { get { return Object.FindObjectOfType<MainMenuGUIConnector>(); } }

		[Fact]
		public void CancellingTheSearchFindsNoLobby()
		{
			int delay = Handlers.QuickBattleMatchDelayMs;
			Handlers.QuickBattleMatchDelayMs = 1000;
			try
			{
				MainMenu.RequestJoinQuickBattle();
				world.RunUntil(() => Account.SearchingQuickBattle);
				new CancelQuickBattleButtonOption(DuelingBladesInjector.IServerConnectionService).HandleEvent();
				world.RunUntil(() => !Account.SearchingQuickBattle);
				Assert.False(DuelingBladesInjector.PopupService.IsDisplayingPopup());
				Assert.False(Engine.RunUntil(() => room.BattleRoomMembersInfo.Count > 0, 1.5f));
				Assert.Null(Account.Lobby);
				Assert.Equal(GUIType.MainMenu, guiState.ActiveGUI);
			}
			finally
			{
				Handlers.QuickBattleMatchDelayMs = delay;
			}
		}

		/// <summary>
		/// The last challenger of the shipped data (Hal the Hunter, not the first's Bob), as the
		/// main menu's training window lists it.
		/// </summary>
		private class ChallengerInfoLike
		{
			public CalvoTra.DuelingBlades.Challengers.ChallengerInfo Info;

			public static ChallengerInfoLike Last()
			{
				return new ChallengerInfoLike { Info = DuelingBladesInjector.ChallengersManager.GetChallengers().Values.Last() };
			}
		}

		[Fact]
		public void APracticeChallengerIsANpcBattleWithoutALobbyScreen()
		{
			ChallengerInfoLike challenger = ChallengerInfoLike.Last();
			BattleField battleField = DuelingBladesInjector.BattleField;
			Assert.True(MainMenu.RequestEnemyTraining(challenger.Info));
			world.RunUntil(() => Account.Lobby != null && room.BattleRoomMembersInfo.Count == 1 && !DuelingBladesInjector.ILoadingTaskUtil.InProgress());
			try
			{
				Assert.Equal(BattleType.PLAYER_VS_NPC_PRACTICE, Account.Lobby.Type);
				Assert.Equal(challenger.Info.Npc.Id, Account.Lobby.OpponentNpcId);
				Assert.True(room.GetMasterId() == Player.Id);
				Assert.True(room.IsAllPlayersready());
				Assert.False(room.IsInLobby);
				Assert.Equal(GUIType.MainMenu, guiState.ActiveGUI);
				// The battle seats the challenger's NPC, in the lobby's type.
				world.RunUntil(() => battleField.GetNpc(1) != null);
				Assert.Equal("Hal the Hunter", battleField.GetNpc(1).Template.Name);
				Assert.Equal(BattleType.PLAYER_VS_NPC_PRACTICE, battleField.BattleType);
			}
			finally
			{
				room.ClearBattleLobbyInfo();
				Account.Lobby = null;
				Account.Battle = null;
				battleField.Creatures.Clear();
				battleField.BattleFieldInitialized = false;
			}
		}

		// The rules.

		[Fact]
		public void OnlyAPlayerWithTheApAnEquippedSkillAndNoShutdownSearches()
		{
			GamePlayer player = Player;
			int ap = player.PlayerCommonData.Ap;
			List<CalvoTra.DuelingBlades.Skills.EquippedSkill> skills = player.GetEquippedSkills().ToList();
			try
			{
				player.PlayerCommonData.Ap = CalvoTra.DuelingBlades.Config.GameConfig.GetIntParam("AP_COST_TO_BATTLE_PLAYER") - 1;
				// The need-AP store shows only with FACEBOOK_ITEMS_ENABLED, which the shipped config leaves off.
				AssertRefused(false);
				player.PlayerCommonData.Ap = ap;

				player.GetEquippedSkills().Clear();
				AssertRefused(true);
				player.GetEquippedSkills().AddRange(skills);

				SendShutdown(true);
				AssertRefused(true);
			}
			finally
			{
				player.PlayerCommonData.Ap = ap;
				if (player.GetEquippedSkills().Count == 0)
				{
					player.GetEquippedSkills().AddRange(skills);
				}
				SendShutdown(false);
			}
		}

		private void AssertRefused(bool withPopup)
		{
			MainMenu.RequestJoinQuickBattle();
			Assert.Equal(withPopup, DuelingBladesInjector.PopupService.IsDisplayingPopup());
			Assert.False(Engine.RunUntil(() => Account.SearchingQuickBattle || Account.Lobby != null, 0.5f));
			DuelingBladesInjector.PopupService.CloseDisplayedPopup();
		}

		private void SendShutdown(bool inShutdown)
		{
			ProtocolImpl p = new ProtocolImpl();
			world.Server.SendToAll(Handlers.SM_SET_SHUTDOWN_STATE, b => p.writeBool(b, inShutdown));
			world.RunUntil(() => ServerShutdownState.IsInShutdown == inShutdown);
		}

	}
}
