using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using CalvoTra.Duelingblades.Friends;
using CalvoTra.Duelingblades.Network;
using CalvoTra.Duelingblades.Rewards;
using CalvoTra.DuelingBlades.Account;
using CalvoTra.DuelingBlades.Friends;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Missions;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Quest;
using CalvoTra.DuelingBlades.Rank;
using CalvoTra.DuelingBlades.Rank.PacketData;
using CalvoTra.DuelingBlades.SlotMachine;
using CalvoTra.DuelingBlades.SlotMachine.SM;
using CalvoTra.UnityCommons.Network.Buffer;
using GameServer;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>
	/// The admin console, missions, the quest, the leaderboards and the slot machine, as the
	/// started game runs them against the stand-in server.
	/// </summary>
	[Collection("World")]
	public class ProgressTests
	{
		private readonly GameWorld world;

		public ProgressTests(GameWorld world)
		{
			this.world = world;
		}

		private static GamePlayer Player { get { return DuelingBladesInjector.CharactersDataContainer.ActivePlayer; } }

		/// <summary>
		/// Runs one admin line on the server as an admin (CM_ADMIN_COMMAND) and returns the answer
		/// (SM_ADMIN_CONSOLE_MSG); the account is a player again afterwards.
		/// </summary>
		private string Admin(string line)
		{
			string answer = null;
			AdminCommandCallbacksHandler handler = new AdminCommandCallbacksHandler(message => answer = message);
			Handlers.SetAccessLevel(world.Server, AccessLevel.ADMIN);
			world.RunUntil(() => DuelingBladesInjector.CharactersDataContainer.AccountAccessLevel == AccessLevel.ADMIN);
			DuelingBladesInjector.AdminCommandCallbacks.OnAdminConsoleMsg += handler.Invoke;
			try
			{
				DuelingBladesInjector.IServerConnectionService.SendAdminCommand(line);
				world.RunUntil(() => answer != null);
			}
			finally
			{
				DuelingBladesInjector.AdminCommandCallbacks.OnAdminConsoleMsg -= handler.Invoke;
				Handlers.SetAccessLevel(world.Server, AccessLevel.PLAYER);
				world.RunUntil(() => DuelingBladesInjector.CharactersDataContainer.AccountAccessLevel == AccessLevel.PLAYER);
			}
			return answer;
		}

		private class AdminCommandCallbacksHandler
		{
			private readonly Action<string> action;

			public AdminCommandCallbacksHandler(Action<string> action)
			{
				this.action = action;
			}

			public void Invoke(string message)
			{
				action(message);
			}
		}

		/// <summary>
		/// Closes the popups a test opened, queued ones too.
		/// </summary>
		private static void ClosePopups()
		{
			PopupService popups = DuelingBladesInjector.PopupService;
			popups.ClearPopupQueue();
			popups.CloseDisplayedPopup();
			Assert.False(popups.IsDisplayingPopup());
		}

		[Fact]
		public void TheAdminConsoleRunsLocalCommandsAndSendsTheRestToTheServer()
		{
			Handlers.SetAccessLevel(world.Server, AccessLevel.ADMIN);
			GameObject containerGui = GameObject.Find("_GameContainerGUI");
			AdminConsoleUnityGUI console = containerGui.AddComponent<AdminConsoleUnityGUI>();
			GameObject controllerObject = new GameObject("AdminConsole");
			int goldBefore = Player.PlayerCommonData.Gold;
			try
			{
				world.RunUntil(() => DuelingBladesInjector.CharactersDataContainer.AccountAccessLevel == AccessLevel.ADMIN);
				AdminConsoleController controller = controllerObject.AddComponent<AdminConsoleController>();
				world.RunUntil(() => console.IsAdminConsoleInitialized);

				// A local command answers in the console, nothing goes out.
				controller.SendCommand("buy_diamond");
				Assert.EndsWith("\nUsage: buy_diamond COMMODITY_ID", console.Message);

				// A server command: echoed, sent, and its answer appended; the gold comes with it.
				controller.SendCommand("gold 25");
				world.RunUntil(() => console.Message.EndsWith(", diamonds " + world.Server.Account.Diamonds));
				Assert.Contains("\n>>> gold 25\nGold " + (goldBefore + 25) + ", AP ", console.Message);
				world.RunUntil(() => Player.PlayerCommonData.Gold == goldBefore + 25);

				// The console keeps the last 20 rows.
				for (int i = 1; i <= 10; i++)
				{
					controller.SendCommand("echo line " + i);
				}
				world.RunUntil(() => console.Message.EndsWith("\nline 10"));
				string[] rows = console.Message.Split('\n');
				Assert.Equal(20, rows.Length);
				Assert.Equal(">>> echo line 1", rows[0]);
				controller.SendCommand("gold -25");
				world.RunUntil(() => Player.PlayerCommonData.Gold == goldBefore);
			}
			finally
			{
				Object.Destroy(controllerObject);
				Object.Destroy(console);
				Handlers.SetAccessLevel(world.Server, AccessLevel.PLAYER);
				world.RunUntil(() => DuelingBladesInjector.CharactersDataContainer.AccountAccessLevel == AccessLevel.PLAYER);
			}
		}

		/// <summary>
		/// The missions window's scene objects: its root, exit button, two tabs (button, grid,
		/// camera) and the list entry prefab, with the game's own components.
		/// </summary>
		private static MissionsWindowNGuiController MissionsWindow(GameObject root)
		{
			MissionsWindowNGuiController.Tab Tab(string name)
			{
				GameObject tab = new GameObject(name);
				tab.transform.parent = root.transform;
				return new MissionsWindowNGuiController.Tab
				{
					button = new GameObject(name + "Button", typeof(UIButton)).GetComponent<UIButton>(),
					grid = new GameObject(name + "Grid", typeof(UIGrid)).GetComponent<UIGrid>(),
					camera = new GameObject(name + "Camera", typeof(Camera), typeof(UIDraggableCamera)).GetComponent<UIDraggableCamera>(),
				};
			}
			MissionsWindowNGuiController window = root.AddComponent<MissionsWindowNGuiController>();
			window.guiReferences = new MissionsWindowNGuiController.MissionsWindow
			{
				goRoot = root,
				btnExit = new GameObject("Exit", typeof(UIButton)).GetComponent<UIButton>(),
				tabs = new MissionsWindowNGuiController.Tabs { currentTab = Tab("Current"), completedTab = Tab("Completed") },
			};
			GameObject entry = new GameObject("MissionEntry", typeof(ItemDraggableScript));
			MissionListEntry listEntry = entry.AddComponent<MissionListEntry>();
			listEntry.name = new GameObject("Name", typeof(UILabel)).GetComponent<UILabel>();
			listEntry.percent = new GameObject("Percent", typeof(UILabel)).GetComponent<UILabel>();
			listEntry.button = entry.AddComponent<UIButton>();
			window.missionListEntryPrefab = listEntry;
			return window;
		}

		[Fact]
		public void CompletingAMissionShowsItsPopupStartsWhatItUnlocksAndTheWindowListsBoth()
		{
			PlayerMissions missions = Player.PlayerMissions;
			Assert.True(missions.HasActiveMission(1));
			int goldBefore = Player.PlayerCommonData.Gold;
			int goldReward = missions.GetActiveMission(1).MissionTemplate.GetGoldReward();

			Assert.Equal("Mission 1 completed.", Admin("mission 1"));
			world.RunUntil(() => missions.CompletedMissions.ContainsKey(1));
			GameObject root = new GameObject("MissionsWindow");
			try
			{
				Assert.False(missions.HasActiveMission(1));
				Assert.Equal(1, missions.CompletedMissions[1].Completions);
				Assert.True(DuelingBladesInjector.PopupService.IsDisplayingPopup());
				world.RunUntil(() => Player.PlayerCommonData.Gold == goldBefore + goldReward);
				// Mission 2 needs mission 1 done once: the client starts it as new, as the server does.
				Assert.True(missions.GetActiveMission(2).NewMission);
				Assert.Contains(world.Server.Account.ActiveMissions, m => m.MissionId == 2 && m.New);

				// Opening the missions window shows the new ones and tells the server they were seen.
				MissionsWindowNGuiController window = MissionsWindow(root);
				window.ShowMissionsWindow();
				Assert.Equal(0, missions.GetNewMissionCount());
				world.RunUntil(() => world.Server.Account.ActiveMissions.All(m => !m.New));
				Assert.Equal(missions.ActiveMissionsCount, window.guiReferences.tabs.currentTab.grid.transform.childCount);
				Assert.Equal(0, window.guiReferences.tabs.completedTab.grid.transform.childCount);

				UIEventListener.Get(window.guiReferences.tabs.completedTab.button.gameObject).onClick(window.guiReferences.tabs.completedTab.button.gameObject);
				Assert.Equal(missions.CompletedMissions.Count, window.guiReferences.tabs.completedTab.grid.transform.childCount);
				Assert.Equal("", window.missionListEntryPrefab.percent.text);
				Assert.False(window.guiReferences.tabs.currentTab.camera.active);
			}
			finally
			{
				Object.Destroy(root);
				ClosePopups();
			}
		}

		[Fact]
		public void TheQuestCardIsTappedShuffledAndFoughtNowWithDiamonds()
		{
			Account account = world.Server.Account;
			QuestService quest = DuelingBladesInjector.QuestService;
			QuestServiceManager manager = DuelingBladesInjector.QuestServiceManager;
			byte[] saved = { account.QuestLastUnlockedChallengerForPractice, account.QuestChallengerToUnlock, account.QuestChallengerToFight };
			int savedWins = account.QuestWinsToUnlock;
			bool savedRevealed = account.QuestChallengerToFightRevealed;
			int chosen = 0;
			QuestService.NewChallengerToFightChosen listener = () => chosen++;
			quest.NewChallengerToFightChosenEvent += listener;
			try
			{
				if (Player.PlayerCommonData.Diamonds < 3)
				{
					Admin("diamonds 3");
				}
				// Two challengers for practice, the third to unlock in four wins.
				account.QuestLastUnlockedChallengerForPractice = 2;
				account.QuestChallengerToUnlock = 3;
				account.QuestWinsToUnlock = 4;
				account.QuestChallengerToFight = 1;
				account.QuestChallengerToFightRevealed = false;
				DuelingBladesInjector.IServerConnectionService.RequestQuestState();
				world.RunUntil(() => quest.WinsToUnlockNextStep == 4);
				Assert.Equal(1, quest.ChallengerToFightId);
				Assert.False(manager.Fight());

				manager.Tapped();
				Assert.False(quest.DisplayTapMe);
				world.RunUntil(() => account.QuestChallengerToFightRevealed);

				manager.Shuffle();
				world.RunUntil(() => quest.ChallengerToFightId == 2);
				Assert.True(quest.DisplayTapMe);

				int diamondsBefore = Player.PlayerCommonData.Diamonds;
				manager.fightNowWithDiamonds();
				world.RunUntil(() => quest.ChallengerToFightId == 3);
				Assert.Equal(1, quest.WinsToUnlockNextStep);
				Assert.False(quest.DisplayTapMe);
				world.RunUntil(() => Player.PlayerCommonData.Diamonds == diamondsBefore - 3);
			}
			finally
			{
				quest.NewChallengerToFightChosenEvent -= listener;
				account.QuestLastUnlockedChallengerForPractice = saved[0];
				account.QuestChallengerToUnlock = saved[1];
				account.QuestChallengerToFight = saved[2];
				account.QuestWinsToUnlock = savedWins;
				account.QuestChallengerToFightRevealed = savedRevealed;
				DuelingBladesInjector.IServerConnectionService.RequestQuestState();
				world.RunUntil(() => quest.ChallengerToFightId == saved[2] && quest.DisplayTapMe == !savedRevealed);
			}
		}

		[Fact]
		public void AQuestFightNeedsTheApOfABattle()
		{
			QuestService quest = DuelingBladesInjector.QuestService;
			int apBefore = Player.PlayerCommonData.Ap;
			int cost = CalvoTra.DuelingBlades.Config.GameConfig.GetIntParam("AP_COST_TO_BATTLE_AI");
			Admin("ap " + (cost - 1 - apBefore));
			world.RunUntil(() => Player.PlayerCommonData.Ap == cost - 1);
			bool revealed = !quest.DisplayTapMe;
			try
			{
				quest.DisplayTapMe = false;
				Assert.False(DuelingBladesInjector.QuestServiceManager.Fight());
				// The AP store is shown only where the config enables the stores.
				Assert.Equal(CalvoTra.DuelingBlades.Config.GameConfig.GetBoolParam("FACEBOOK_ITEMS_ENABLED"), DuelingBladesInjector.PopupService.IsDisplayingPopup());
			}
			finally
			{
				quest.DisplayTapMe = !revealed;
				ClosePopups();
				Admin("ap " + (apBefore - cost + 1));
				world.RunUntil(() => Player.PlayerCommonData.Ap == apBefore);
			}
		}

		/// <summary>
		/// 130 other characters on the server: BP 10000 down by 10, this week's BP the other way.
		/// </summary>
		private static List<RankedPlayer> Roster()
		{
			return Enumerable.Range(0, 130).Select(i => new RankedPlayer { Name = "Rival" + i, Bp = 10000 - i * 10, WeeklyBp = 100 + i, Level = 5, WinPercentage = 50 }).ToList();
		}

		/// <summary>
		/// Asks the rank service for a page; the answer comes at once from the cache or, when the
		/// call said it asked the server, once the server's page arrives.
		/// </summary>
		private TopRankInfo[] Page(RankInfoType type, int index, int count, out bool fromServer)
		{
			RankService ranks = DuelingBladesInjector.RankService;
			TopRankInfo[] page = null;
			bool updated = false;
			OnReceivedLeaderboardInfo listener = (infos, dataUpdated) => { page = infos; updated = dataUpdated; };
			ranks.OnReceivedLeaderboardInfo += listener;
			try
			{
				fromServer = ranks.RequestLeaderboardPage(type, index, count);
				world.RunUntil(() => page != null);
			}
			finally
			{
				ranks.OnReceivedLeaderboardInfo -= listener;
			}
			Assert.Equal(fromServer, updated);
			return page;
		}

		[Fact]
		public void TheWorldAndWeeklyBoardsComeFromTheServerInPages()
		{
			Account account = world.Server.Account;
			account.RankedPlayers = Roster();
			try
			{
				bool fromServer;
				TopRankInfo[] world15 = Page(RankInfoType.WORLD, 0, 15, out fromServer);
				List<RankedPlayer> board = Handlers.Board(account, RankInfoType.WORLD);
				Assert.Equal(board.Take(15).Select(p => p.Name), world15.Select(r => r.Name));
				Assert.Equal(Enumerable.Range(1, 15).Select(r => (long) r), world15.Select(r => r.Rank));

				TopRankInfo[] weekly = Page(RankInfoType.WEEKLY, 0, 15, out fromServer);
				Assert.Equal("Rival129", weekly[0].Name);
				Assert.Equal(Handlers.Board(account, RankInfoType.WEEKLY).Take(15).Select(p => p.Bp), weekly.Select(r => r.Bp));
			}
			finally
			{
				account.RankedPlayers = new List<RankedPlayer>();
			}
		}

		/// <summary>
		/// Empties the rank service's cached boards, as their expiry does, so that a board the
		/// server changed is asked for again.
		/// </summary>
		private static void ExpireBoards()
		{
			typeof(RankServiceImpl).GetMethod("resetCachedBoards", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(DuelingBladesInjector.RankService, null);
		}

		[Fact]
		public void LeaderboardPagesFollowOnFromTheCacheAndFetchThePageTheyLack()
		{
			Account account = world.Server.Account;
			account.RankedPlayers = Roster();
			try
			{
				bool fromServer;
				Page(RankInfoType.WORLD, 0, 15, out fromServer);
				for (int index = 1; index < 4; index++)
				{
					TopRankInfo[] page = Page(RankInfoType.WORLD, index, 15, out fromServer);
					Assert.False(fromServer);
					Assert.Equal(Enumerable.Range(index * 15 + 1, 15).Select(r => (long) r), page.Select(r => r.Rank));
				}
				// Ranks 61 to 75 are on the server's second page of 60.
				TopRankInfo[] fifth = Page(RankInfoType.WORLD, 4, 15, out fromServer);
				Assert.True(fromServer);
				Assert.Equal(Enumerable.Range(61, 15).Select(r => (long) r), fifth.Select(r => r.Rank));
				Assert.Equal(Handlers.Board(account, RankInfoType.WORLD)[60].Name, fifth[0].Name);

				// A board of 85 ends inside the ranking window's 100 entries: each tab lists it to its
				// end, the player too, whether its first page was cached (world) or not (weekly).
				account.RankedPlayers = Roster().Take(84).ToList();
				ExpireBoards();
				Page(RankInfoType.WORLD, 0, 15, out fromServer);
				foreach (RankInfoType type in new[] { RankInfoType.WORLD, RankInfoType.WEEKLY })
				{
					TopRankInfo[] window = Page(type, 0, 100, out fromServer);
					Assert.True(fromServer);
					Assert.Equal(Handlers.Board(account, type).Select(p => p.Name), window.Select(r => r.Name));
					Assert.Equal(Enumerable.Range(1, 85).Select(r => (long) r), window.Select(r => r.Rank));
					Assert.Contains(Player.Name, window.Select(r => r.Name));
				}
			}
			finally
			{
				account.RankedPlayers = new List<RankedPlayer>();
				ExpireBoards();
			}
		}

		[Fact]
		public void TheFriendsBoardRanksThePlayerAmongTheAlliesByBp()
		{
			FriendsManager friends = new FriendsManager { friendCallbacks = new FriendCallbacks() };
			int bp = Player.PlayerCommonData.Bp;
			friends.AddAllies(new[] { Ally("Ann", bp + 10), Ally("Bob", bp - 10), Ally("Cid", bp + 20), Ally("Dan", bp - 20) });
			RankServiceImpl ranks = new RankServiceImpl
			{
				rankServiceCallbacks = new RankServiceCallbacks(), friendsManager = friends,
				charactersDataContainer = DuelingBladesInjector.CharactersDataContainer,
			};
			ranks.Init();
			TopRankInfo[] page = null;
			ranks.OnReceivedLeaderboardInfo += (infos, updated) => page = infos;

			Assert.False(ranks.RequestLeaderboardPage(RankInfoType.FRIENDS, 0, 10));
			Assert.Equal(new[] { "Cid", "Ann", Player.Name, "Bob", "Dan" }, page.Select(r => r.Name));
			Assert.Equal(new long[] { 1, 2, 3, 4, 5 }, page.Select(r => r.Rank));

			// In pages of three the player stands on the first page alone, and a page past the last
			// ally is empty.
			ranks.RequestLeaderboardPage(RankInfoType.FRIENDS, 1, 3);
			Assert.Equal(new[] { "Dan" }, page.Select(r => r.Name));
			Assert.Equal(new long[] { 5 }, page.Select(r => r.Rank));
			ranks.RequestLeaderboardPage(RankInfoType.FRIENDS, 2, 3);
			Assert.Empty(page);

			// Below every ally: the player's rank from the server's rank answer, and the board, put
			// the player last.
			friends.GetAllies().RemoveAll(a => a.Bp < bp);
			ranks = new RankServiceImpl
			{
				rankServiceCallbacks = new RankServiceCallbacks(), friendsManager = friends,
				charactersDataContainer = DuelingBladesInjector.CharactersDataContainer,
			};
			ranks.Init();
			PlayerRankInfo rank = null;
			ranks.OnReceivedPlayerRankInfo += (info, updated) => rank = info;
			ranks.OnReceivedLeaderboardInfo += (infos, updated) => page = infos;
			ranks.rankServiceCallbacks.UpdatePlayerRank(7, 7, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
			Assert.Equal(3, rank.FriendsRank);
			Assert.False(ranks.RequestLeaderboardPage(RankInfoType.FRIENDS, 0, 10));
			Assert.Equal(new[] { "Cid", "Ann", Player.Name }, page.Select(r => r.Name));
			Assert.Equal(new long[] { 1, 2, 3 }, page.Select(r => r.Rank));
			ranks.RequestLeaderboardPage(RankInfoType.FRIENDS, 1, 2);
			Assert.Empty(page);
		}

		private static FbAlly Ally(string name, int bp)
		{
			return new FbAlly { FriendInfo = new FbFriend { Name = name, PlayerId = new PlayerId(name.GetHashCode(), PlatformType.FACEBOOK, "") }, Bp = bp, Level = 3 };
		}

		/// <summary>
		/// Records the calls made on an interface, answering each with its return type's default.
		/// </summary>
		public class Recorder : DispatchProxy
		{
			public readonly List<string> Calls = new List<string>();

			protected override object Invoke(MethodInfo targetMethod, object[] args)
			{
				Calls.Add(targetMethod.Name + "(" + string.Join(",", args ?? new object[0]) + ")");
				return targetMethod.ReturnType.IsValueType && targetMethod.ReturnType != typeof(void) ? Activator.CreateInstance(targetMethod.ReturnType) : null;
			}
		}

		[Fact]
		public void TheClientSpendsFreeSpinsThenStoredSpinsThenDiamondsBeforeAskingToBuyDiamonds()
		{
			IServerConnectionService server = DispatchProxy.Create<IServerConnectionService, Recorder>();
			PopupService popups = DispatchProxy.Create<PopupService, Recorder>();
			List<string> sent = ((Recorder) (object) server).Calls;
			PlayerCommonData data = Player.PlayerCommonData;
			int savedSpins = data.SlotMachineSpins, savedDiamonds = data.Diamonds;
			SlotMachineServiceImpl slotMachine = new SlotMachineServiceImpl
			{
				serverService = server, CharactersDataContainer = DuelingBladesInjector.CharactersDataContainer, PopupService = popups,
				AnalyticsService = DuelingBladesInjector.AnalyticsService,
			};
			// The settings are kept, then the window prefab (GUI/NGUI/SlotMachine_GUI) isn't there.
			Assert.Throws<ArgumentException>(() => slotMachine.ReceivedSlotMachineSettings(new SlotMachineSettings { FreeSpins = 1, SpinCost = 2, UberSpinCost = 5 }));
			try
			{
				data.SlotMachineSpins = 1;
				data.Diamonds = 6;
				Assert.True(slotMachine.SpinForReward(false));
				Assert.Equal(1, data.SlotMachineSpins);
				Assert.True(slotMachine.SpinForReward(false));
				Assert.Equal(0, data.SlotMachineSpins);
				Assert.True(slotMachine.SpinForReward(false));
				Assert.True(slotMachine.SpinForReward(true));
				Assert.Equal(new[] { "SlotMachineSpin(False)", "SlotMachineSpin(False)", "SlotMachineSpin(False)", "SlotMachineSpin(True)" }, sent);

				data.Diamonds = 1;
				Assert.False(slotMachine.SpinForReward(false));
				Assert.False(slotMachine.SpinForReward(true));
				Assert.Equal(4, sent.Count);
				Assert.Equal(new[] { "DisplayBuyDiamond(NORMAL_SPIN)", "DisplayBuyDiamond(UBER_SPIN)" }, ((Recorder) (object) popups).Calls);
			}
			finally
			{
				data.SlotMachineSpins = savedSpins;
				data.Diamonds = savedDiamonds;
			}
		}
	}
}
