using System.Collections.Generic;
using System.Linq;
using CalvoTra.DuelingBlades.BattleLobby;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.BattleRoom.PacketData;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Npc;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Action;
using CalvoTra.DuelingBlades.Player.Control;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.DuelingBlades.Skills.PacketData;
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The battle against the stand-in server's NPC challenger. The battle scenes (BattleScene_1,
	/// its GUI and the characters' PlayMaker prefabs) aren't written, so each job runs through the
	/// services and handlers the scene's objects call.
	/// </summary>
	[Collection("World")]
	public class BattleTests
	{
		private readonly GameWorld world;
		private readonly BattleField battleField = DuelingBladesInjector.BattleField;
		private readonly CharactersDataContainer characters = DuelingBladesInjector.CharactersDataContainer;
		private readonly IServerConnectionService connection = DuelingBladesInjector.IServerConnectionService;

		public BattleTests(GameWorld world)
		{
			this.world = world;
		}

		private Session Session
		{
			get { return world.Server.Sessions.Last(); }
		}

		/// <summary>
		/// The server seats the player and Bob the Trainer on battlefield 1 (as the lobby's start
		/// does) and the client's handlers set up the field.
		/// </summary>
		private void StartBattle()
		{
			lock (world.Server.Account)
			{
				Handlers.StartBattle(Session);
			}
			world.RunUntil(() => battleField.Creatures.Count == 2 && battleField.GetNpc(1) != null);
		}

		/// <summary>
		/// Forgets the battle on both sides; the GUI never left the main menu.
		/// </summary>
		private void EndBattle()
		{
			world.Server.Account.Battle = null;
			battleField.Creatures.Clear();
			battleField.BattleFieldInitialized = false;
		}

		[Fact]
		public void TheBattlefieldIsSetUpAndTheServerAnswersReadyWithTheFirstTurn()
		{
			List<BattleFieldEvent> events = new List<BattleFieldEvent>();
			BattleRoomCallbacks.BattleFieldEventReceivedEvent listener = e => events.Add(e);
			DuelingBladesInjector.BattleRoomCallbacks.OnBattleFieldEvent += listener;
			try
			{
				StartBattle();
				Assert.Equal(1, battleField.BattleFieldTemplate.Id);
				Assert.Equal(BattleType.PLAYER_VS_NPC_CHALLENGE, battleField.BattleType);
				Assert.Equal(20, battleField.TurnsLeft);
				Assert.Same(characters.ActivePlayer, battleField.Creatures[0]);
				Assert.Equal(100, characters.ActivePlayer.BattleInfo.PlayerStatus.MaxHp);
				GameNpc npc = battleField.GetNpc(1);
				Assert.Equal("Bob the Trainer", npc.Template.Name);
				Assert.Equal(new Vector3(0, 0, 5), npc.BattleInfo.Position);

				// BattleSceneInitializer sends this once every dueler is loaded and FSM-ready.
				connection.SendBattleFieldLoaded();
				world.RunUntil(() => events.Contains(BattleFieldEvent.START_TURN));
				Assert.Equal(new[] { BattleFieldEvent.READY_MESSAGE, BattleFieldEvent.START_TURN }, events);

				// The server pauses while an opponent is away: input is blocked until the next event.
				lock (world.Server.Account)
				{
					Handlers.SendBattleFieldEvent(Session, BattleFieldEvent.PAUSE_BATTLE);
				}
				world.RunUntil(() => battleField.BattlePaused);
				Assert.Contains("Game is paused. Waiting for your opponent to come back", GameWorld.PopupMessages());
				lock (world.Server.Account)
				{
					Handlers.SendBattleFieldEvent(Session, BattleFieldEvent.START_TURN);
				}
				world.RunUntil(() => !battleField.BattlePaused);
				Assert.False(DuelingBladesInjector.PopupService.IsDisplayingPopup());
				Assert.Equal(BattleFieldEvent.START_TURN, events.Last());
			}
			finally
			{
				DuelingBladesInjector.BattleRoomCallbacks.OnBattleFieldEvent -= listener;
				EndBattle();
			}
		}

		[Fact]
		public void ATurnGoesOutWithItsIdTheTypeFlagAndTheActionsInTypeOrder()
		{
			StartBattle();
			HoldPackets hold = new HoldPackets();
			try
			{
				RequestHandler requests = DuelingBladesInjector.IRequestHandlerFactory.createRequesthandler();
				ActionChooserController chooser = new GameObject("ActionChooserController").AddComponent<ActionChooserController>();
				chooser.SetRequestHandler(requests);
				requests.InitNewTurn();
				byte turn = battleField.TurnId;

				// The harmless mistake: a move outside the field's square is refused, nothing queued.
				Assert.False(chooser.RegisterMove(new Vector2(0, -12)));
				Assert.False(requests.HasRequests());
				requests.RequestMove(new Vector2(1, -3));
				requests.RequestAttack(45);
				requests.SendRequestsToServer();

				BattleState battle = world.Server.Account.Battle;
				world.RunUntil(() => battle.LastActions.Count == 2);
				Assert.Equal(turn, battle.LastTurnId);
				Assert.Equal((1 << (int) ActionType.MOVE) | (1 << (int) ActionType.ATTACK), battle.LastFlag);
				Assert.Equal(new[] { ActionType.MOVE, ActionType.ATTACK }, battle.LastActions.Select(a => a.Type));
				Assert.Equal(-3f, battle.LastActions[0].Z);
				Assert.Equal(45, battle.LastActions[1].Direction);

				// Once ready each turn is resolved; its results need the battle scene, so the client
				// holds them as during a load and drops them. Stepped past Bob (now about 206 degrees
				// behind), an attack at 10 misses; at 206 it hits.
				connection.SendBattleFieldLoaded();
				world.RunUntil(() => battle.Ready);
				DuelingBladesInjector.ILoadingTaskUtil.ExecuteLoadingTasks(hold);
				short hp = battle.Opponent.Hp;
				requests.InitNewTurn();
				requests.RequestMove(new Vector2(1, 7));
				requests.RequestAttack(10);
				requests.SendRequestsToServer();
				world.RunUntil(() => battle.Turn == 1);
				Assert.Equal(hp, battle.Opponent.Hp);
				requests.InitNewTurn();
				requests.RequestAttack(206);
				requests.SendRequestsToServer();
				world.RunUntil(() => battle.Turn == 2);
				Assert.True(battle.Opponent.Hp < hp);
				Object.Destroy(chooser.gameObject);
			}
			finally
			{
				// The last results arrive, then are dropped.
				System.Threading.Thread.Sleep(200);
				DuelingBladesInjector.ServerRequestService.clearQueue();
				hold.Progress = 1;
				EndBattle();
			}
		}

		/// <summary>
		/// A load that lasts until it is let go: meanwhile the client runs no server packet
		/// (ServerRequestsExecutor).
		/// </summary>
		private class HoldPackets : CalvoTra.UnityCommons.Util.Loading.IProgressLoadingTask
		{
			public float Progress { get; set; }

			public void Run()
			{
			}
		}

		[Fact]
		public void TheServerStartsAClashTheScoreGoesOutAndTheServerAnswersWithBothScores()
		{
			StartBattle();
			List<int[]> ends = new List<int[]>();
			BattleRoomCallbacks.EndClashEvent listener = (won, lost, mine, theirs) => ends.Add(new[] { won ? 1 : 0, mine, theirs });
			int starts = 0;
			BattleRoomCallbacks.StartClashMiniGameEvent startListener = (mine, theirs) => starts++;
			DuelingBladesInjector.BattleRoomCallbacks.OnEndClash += listener;
			DuelingBladesInjector.BattleRoomCallbacks.OnStartClashMiniGame += startListener;
			try
			{
				lock (world.Server.Account)
				{
					Handlers.StartClash(Session);
				}
				world.RunUntil(() => starts == 1);
				Assert.Equal(1, DuelingBladesInjector.TurnManager.LastClashingOponnent);
				// MiniGameStarter sends the tap mini-game's score when its PlayMaker state ends it.
				connection.SendClashGameScore(7);
				world.RunUntil(() => ends.Count == 1);
				Assert.Equal(7, world.Server.Account.Battle.LastClashScore);
				Assert.Equal(new[] { 1, 7, 6 }, ends[0]);
			}
			finally
			{
				DuelingBladesInjector.BattleRoomCallbacks.OnEndClash -= listener;
				DuelingBladesInjector.BattleRoomCallbacks.OnStartClashMiniGame -= startListener;
				EndBattle();
			}
		}

		[Fact]
		public void AResultAddsTheRewardAndCountsOnlyInARankedBattleOnBothSides()
		{
			BattleLobbyRoom room = DuelingBladesInjector.BattleLobbyRoom;
			GamePlayer player = characters.ActivePlayer;
			List<Object> scene = new List<Object>();
			StartBattle();
			try
			{
				int goldBefore = player.PlayerCommonData.Gold, expBefore = player.PlayerCommonData.Exp.Exp;
				int battlesBefore = player.BattleStats.Battles;
				battleField.BattleType = BattleType.NORMAL;
				room.SameOpponentCount24h = 4;
				List<RewardsPacketData> rewards = new List<RewardsPacketData>();
				BattleRoomCallbacks.BattleRewardReceivedEvent listener = (winner, timedOut, reward) => rewards.Add(reward);
				DuelingBladesInjector.BattleRoomCallbacks.OnBattleRewardEvent += listener;
				try
				{
					lock (world.Server.Account)
					{
						Handlers.EndBattle(Session, -1, true);
					}
					world.RunUntil(() => rewards.Count == 1 && player.PlayerCommonData.Gold != goldBefore);
					Assert.Equal(battlesBefore + 1, player.BattleStats.Battles);
					Assert.Equal(goldBefore + rewards[0].Gold, player.PlayerCommonData.Gold);
					Assert.Equal(expBefore + rewards[0].Exp, player.PlayerCommonData.Exp.Exp);

					room.SameOpponentCount24h = 5;
					lock (world.Server.Account)
					{
						Handlers.EndBattle(Session, -1, true);
					}
					world.RunUntil(() => rewards.Count == 2);
					Assert.Equal(battlesBefore + 1, player.BattleStats.Battles);

					// A ranked win and loss count on the account too, as a reload brings them. The
					// result turns the battle scene's camera to the victor; nobody stands on the
					// field to win or fall (the characters' prefab isn't written).
					room.SameOpponentCount24h = 4;
					battleField.Creatures.Clear();
					GameObject cameraFsm = new GameObject("CameraController");
					cameraFsm.AddComponent<PlayMakerFSM>();
					CameraController camera = GameObject.Find("Main Camera").AddComponent<CameraController>();
					scene.AddRange(new Object[] { cameraFsm, camera });
					camera.enabled = false;
					camera.Init();
					lock (world.Server.Account)
					{
						Handlers.EndBattle(Session, 0, false);
						Handlers.EndBattle(Session, 1, false);
					}
					world.RunUntil(() => rewards.Count == 4);
					Account account = world.Server.Account;
					Assert.Equal(new[] { account.Wins, account.Losses, account.LongestStreak, account.CurrentStreak },
						new[] { player.BattleStats.Wins, player.BattleStats.Losses, player.BattleStats.LongestStreak, player.BattleStats.CurrentStreak });
				}
				finally
				{
					DuelingBladesInjector.BattleRoomCallbacks.OnBattleRewardEvent -= listener;
				}
			}
			finally
			{
				scene.ForEach(Object.Destroy);
				GameWorld.ClosePopups();
				room.ClearBattleLobbyInfo();
				EndBattle();
			}
		}

		// Rules

		[Theory]
		[InlineData(1, 9.5f, -9.5f, true)]
		[InlineData(1, 10.5f, 0f, false)]
		[InlineData(2, 8f, 8f, true)]
		[InlineData(2, 9f, 9f, false)]
		public void TheShippedFieldsKeepMovesInsideTheirSquareOrCircle(int battleFieldId, float x, float z, bool inside)
		{
			BattlefieldBoundary boundary = DuelingBladesInjector.BattleFieldData.BattleFieldTemplates[battleFieldId].Boundary;
			Assert.Equal(inside, boundary.IsInside(new Vector2(x, z)));
		}

		[Fact]
		public void TheTurnFlagHasOneBitPerTypeAndTheActionsGoOutSortedByType()
		{
			ProtocolImpl protocol = new ProtocolImpl();
			ByteBuffer buffer = ByteBuffer.allocate(256);
			ActionRequest[] actions = { new AttackActionRequest(90), new SkillActionRequest(10001, 0), new MoveActionRequest(new Vector2(2, 3)) };
			new CalvoTra.DuelingBlades.BattleRoom.CM.CM_REGISTER_TURN_REQUESTS(new CalvoTra.UnityCommons.Network.PacketId(15), buffer, protocol,
				new CalvoTra.DuelingBlades.BattleRoom.CM.CM_REGISTER_TURN_REQUESTS_TEMPLATE(4, actions)).writePacket();
			protocol.readShort(buffer);
			protocol.readPacketId(buffer);
			Assert.Equal(4, protocol.readByte(buffer));
			Assert.Equal(1 + 4 + 8, protocol.readByte(buffer));
			Assert.Equal(new[] { ActionType.MOVE, ActionType.SKILL, ActionType.ATTACK }, actions.Select(a => a.ActionType));
			Assert.Equal(2f, protocol.readFloat(buffer));
		}

		[Fact]
		public void QuickSlashNeedsItsMinimumEp()
		{
			Skill quickSlash = DuelingBladesInjector.SkillData.SkillTemplates[10001];
			GamePlayer player = characters.ActivePlayer;
			player.setBattleInfo(new BattleInfo(0, new PlayerStatus(100, 100, 5), Vector3.zero, Quaternion.identity, battleField));
			player.BattleInfo.PlayerStatus.CurrentEp = 9;
			Assert.False(quickSlash.UseCondition.CanBeUsedBy(player));
			player.BattleInfo.PlayerStatus.CurrentEp = 10;
			Assert.True(quickSlash.UseCondition.CanBeUsedBy(player));
		}

		[Theory]
		[InlineData(-1, 0, CalvoTra.DuelingBlades.BattleRoom.BattleResultStates.TIE)]
		[InlineData(0, 0, CalvoTra.DuelingBlades.BattleRoom.BattleResultStates.VICTORY)]
		[InlineData(1, 0, CalvoTra.DuelingBlades.BattleRoom.BattleResultStates.DEFEAT)]
		public void TheWinnerIndexGivesTheResultState(sbyte winner, byte self, CalvoTra.DuelingBlades.BattleRoom.BattleResultStates expected)
		{
			Assert.Equal(expected, BattleResultStatusUtil.GetBattleResult(winner, self));
		}
	}
}
