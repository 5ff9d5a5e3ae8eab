using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CalvoTra.DuelingBlades.BattleLobby;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.BattleRoom.PacketData;
using CalvoTra.DuelingBlades.Creature;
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
		/// <summary>
		/// The shared fixture of the "World" collection: it gives the in-process server and
		/// RunUntil, which keeps processing until a condition holds.
		/// </summary>
		private readonly GameWorld world;
		private readonly BattleField battleField = DuelingBladesInjector.BattleField;
		private readonly CharactersDataContainer characters = DuelingBladesInjector.CharactersDataContainer;
		private readonly IServerConnectionService connection = DuelingBladesInjector.IServerConnectionService;

		public BattleTests(GameWorld world)
		{
			this.world = world;
		}

		/// <summary>
		/// The most recently opened server session; every Handlers call here targets it.
		/// </summary>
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
			// Each Handlers call in these tests runs inside a lock on the server's Account, so it
			// never overlaps other code that locks the same object.
			lock (world.Server.Account)
			{
				Handlers.StartBattle(Session);
			}
			// The count alone isn't enough: GetNpc(1) must also resolve, so the NPC has been
			// seated, not just added.
			world.RunUntil(() => battleField.Creatures.Count == 2 && battleField.GetNpc(1) != null);
		}

		/// <summary>
		/// Forgets the battle on both sides; the GUI never left the main menu.
		/// </summary>
		private void EndBattle()
		{
			world.Server.Account.Battle = null;
			// Clearing Creatures matters because StartBattle waits for a count of exactly 2;
			// leftovers from this battle would end the next wait too early or keep it from ever
			// ending.
			battleField.Creatures.Clear();
			battleField.BattleFieldInitialized = false;
		}

		[Fact]
		public void TheBattlefieldIsSetUpAndTheServerAnswersReadyWithTheFirstTurn()
		{
			List<BattleFieldEvent> events = new List<BattleFieldEvent>();
			// Kept in a variable so the same delegate instance can be removed in the finally; a
			// second lambda written there would not unsubscribe this one.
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
				// Exact sequence: the ready message and then the first turn, with no other event
				// before them.
				Assert.Equal(new[] { BattleFieldEvent.READY_MESSAGE, BattleFieldEvent.START_TURN }, events);

				// The server pauses while an opponent is away: input is blocked until the next event.
				lock (world.Server.Account)
				{
					Handlers.SendBattleFieldEvent(Session, BattleFieldEvent.PAUSE_BATTLE);
				}
				world.RunUntil(() => battleField.BattlePaused);
				// PopupMessages returns the texts of the popups that are showing; the pause adds
				// this one.
				Assert.Contains("Game is paused. Waiting for your opponent to come back", GameWorld.PopupMessages());
				lock (world.Server.Account)
				{
					Handlers.SendBattleFieldEvent(Session, BattleFieldEvent.START_TURN);
				}
				world.RunUntil(() => !battleField.BattlePaused);
				// The next START_TURN unpauses the battle and removes the pause popup.
				Assert.False(DuelingBladesInjector.PopupService.IsDisplayingPopup());
				Assert.Equal(BattleFieldEvent.START_TURN, events.Last());
			}
			finally
			{
				DuelingBladesInjector.BattleRoomCallbacks.OnBattleFieldEvent -= listener;
				EndBattle();
			}
		}

		/// <summary>
		/// The battle scene's objects that a turn's results play on: BattleFieldManager with the
		/// action chooser display and the chat, and each fighter's character (the prefab's
		/// PlayerControl with its controller and skills state machines) at its battle position.
		/// </summary>
		private static List<GameObject> BattleScene(IEnumerable<GameCreature> creatures)
		{
			GameObject manager = new GameObject("BattleFieldManager");
			manager.AddComponent<ActionChooserDisplay>();
			new GameObject("BattleFieldChat").AddComponent<BattleFieldChat>().transform.parent = manager.transform;
			List<GameObject> scene = new List<GameObject> { manager };
			foreach (GameCreature creature in creatures)
			{
				GameObject character = new GameObject(creature.Name);
				character.transform.position = creature.BattleInfo.Position;
				PlayerControl control = character.AddComponent<PlayerControl>();
				GameObject controller = new GameObject("ControllerFactory"), skills = new GameObject(creature.GetEquippedClass() + "_SKILLS");
				controller.transform.parent = skills.transform.parent = character.transform;
				control.playerControlFSM = controller.AddComponent<PlayMakerFSM>();
				// skillsFSM has no public setter, so reflection sets it directly on the
				// PlayerControl.
				typeof(PlayerControl).GetField("skillsFSM", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(control, skills.AddComponent<PlayMakerFSM>());
				// This replaces the active player's menu character, which is why the tests save
				// CreatureGameObject first and restore it.
				creature.CreatureGameObject = character;
				scene.Add(character);
			}
			return scene;
		}

		[Fact]
		public void ATurnGoesOutWithItsIdTheTypeFlagAndTheActionsInTypeOrderAndItsResultsPlay()
		{
			StartBattle();
			GameObject menuCharacter = characters.ActivePlayer.CreatureGameObject;
			List<GameObject> scene = BattleScene(battleField.Creatures);
			try
			{
				RequestHandler requests = DuelingBladesInjector.IRequestHandlerFactory.createRequesthandler();
				ActionChooserController chooser = new GameObject("ActionChooserController").AddComponent<ActionChooserController>();
				scene.Add(chooser.gameObject);
				chooser.SetRequestHandler(requests);
				BattleState battle = world.Server.Account.Battle;
				connection.SendBattleFieldLoaded();
				// The turn is only started after the server marks the battle ready; InitNewTurn
				// then sets up the turn whose id is read next.
				world.RunUntil(() => battle.Ready);
				requests.InitNewTurn();
				byte turn = battleField.TurnId;

				// The harmless mistake: a move outside the field's square is refused, nothing queued.
				Assert.False(chooser.RegisterMove(new Vector2(0, -12)));
				Assert.False(requests.HasRequests());
				// Captured before the turn so the missed attack can be shown to leave the
				// opponent's HP unchanged.
				short hp = battle.Opponent.Hp;
				requests.RequestMove(new Vector2(0, -1));
				requests.RequestAttack(180);
				requests.SendRequestsToServer();

				world.RunUntil(() => battle.LastActions.Count == 2);
				Assert.Equal(turn, battle.LastTurnId);
				// The flag sets one bit per action type, indexed by the enum value, so a move plus
				// an attack ORs those two bits.
				Assert.Equal((1 << (int) ActionType.MOVE) | (1 << (int) ActionType.ATTACK), battle.LastFlag);
				Assert.Equal(new[] { ActionType.MOVE, ActionType.ATTACK }, battle.LastActions.Select(a => a.Type));
				// The move's Vector2 (0, -1) reaches the server with its second component as Z.
				Assert.Equal(-1f, battle.LastActions[0].Z);
				// RequestAttack(180) sends its argument unchanged as the action's Direction.
				Assert.Equal(180, battle.LastActions[1].Direction);

				// The results play through the turn manager's steps, and the next turn's only once
				// every step of this one has finished: Bob walked up, the player's Quick Slash (10 EP)
				// and his attack hit.
				world.RunUntil(() => battleField.TurnsLeft == battle.TurnsLeft && battleField.GetNpc(1).BattleInfo.Position.z == battle.Opponent.Z);
				// The attack away from Bob, outside its fan, missed.
				Assert.Equal(hp, battle.Opponent.Hp);
				requests.InitNewTurn();
				// Skill 10001 is Quick Slash; the 0 is passed as its second argument.
				requests.RequestSkill(10001, 0);
				requests.SendRequestsToServer();
				// Both fighters below their starting 100 HP means each was hit during this second
				// turn.
				world.RunUntil(() => battleField.Creatures.All(c => c.BattleInfo.PlayerStatus.CurrentHp < 100));
				foreach (Fighter fighter in new[] { battle.Player, battle.Opponent })
				{
					// Fighter.Index is the creature's slot in the client's list: 0 for the player,
					// 1 for Bob.
					GameCreature creature = battleField.Creatures[fighter.Index];
					// Battle positions stay on the ground plane, so y is always 0 and X, Z carry
					// over directly.
					Assert.Equal(new Vector3(fighter.X, 0, fighter.Z), creature.BattleInfo.Position);
					Assert.Equal(fighter.Hp, creature.BattleInfo.PlayerStatus.CurrentHp);
					Assert.Equal(fighter.Ep, creature.BattleInfo.PlayerStatus.CurrentEp);
				}
			}
			finally
			{
				characters.ActivePlayer.CreatureGameObject = menuCharacter;
				scene.ForEach(Object.Destroy);
				EndBattle();
			}
		}

		[Fact]
		public void AMoveTakesItsTimeFromTheWorldXzDistance()
		{
			StartBattle();
			GameObject menuCharacter = characters.ActivePlayer.CreatureGameObject;
			List<GameObject> scene = BattleScene(battleField.Creatures);
			try
			{
				// Bob at world (0, 0, 5) walks 3 to (0, 2): 3 * 1000 / 6 + 500 ms.
				MoveAction move = new MoveAction(battleField.GetNpc(1), new Vector2(0, 2));
				move.executeAction();
				Assert.Equal(1000f, move.GetActionTime(), 3);
			}
			finally
			{
				characters.ActivePlayer.CreatureGameObject = menuCharacter;
				scene.ForEach(Object.Destroy);
				EndBattle();
			}
		}

		[Fact]
		public void TheServerStartsAClashTheScoreGoesOutAndTheServerAnswersWithBothScores()
		{
			StartBattle();
			List<int[]> ends = new List<int[]>();
			// Each end is stored as {won as 1 or 0, own score, opponent's score}; the lost
			// argument is not kept.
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
				// The clash is against the creature at index 1, Bob.
				Assert.Equal(1, DuelingBladesInjector.TurnManager.LastClashingOponnent);
				// MiniGameStarter sends the tap mini-game's score when its PlayMaker state ends it.
				connection.SendClashGameScore(7);
				world.RunUntil(() => ends.Count == 1);
				Assert.Equal(7, world.Server.Account.Battle.LastClashScore);
				// A 7 against the server's 6 is a win.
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
				// At 4 the result adds a battle to the stats; at 5, just below, the reward still
				// arrives but Battles does not change.
				room.SameOpponentCount24h = 4;
				List<RewardsPacketData> rewards = new List<RewardsPacketData>();
				BattleRoomCallbacks.BattleRewardReceivedEvent listener = (winner, timedOut, reward) => rewards.Add(reward);
				DuelingBladesInjector.BattleRoomCallbacks.OnBattleRewardEvent += listener;
				try
				{
					lock (world.Server.Account)
					{
						// A winner index of -1 is a tie, as the last theory checks.
						Handlers.EndBattle(Session, -1, true);
					}
					// Waiting on the gold as well makes sure the reward was applied, not just
					// announced, before checking the totals.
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
					// Unchanged from the first result: the second result, at count 5, added no
					// battle.
					Assert.Equal(battlesBefore + 1, player.BattleStats.Battles);

					// A ranked win and loss count on the account too, as a reload brings them. The
					// result turns the battle scene's camera to the victor; nobody stands on the
					// field to win or fall (the characters' prefab isn't written).
					room.SameOpponentCount24h = 4;
					// With no creatures on the field, the result has nobody to turn the camera to.
					battleField.Creatures.Clear();
					GameObject cameraFsm = new GameObject("CameraController");
					cameraFsm.AddComponent<PlayMakerFSM>();
					// The result uses a CameraController on "Main Camera" together with a
					// "CameraController" PlayMaker object; both go into scene so the finally
					// destroys them.
					CameraController camera = GameObject.Find("Main Camera").AddComponent<CameraController>();
					scene.AddRange(new Object[] { cameraFsm, camera });
					camera.enabled = false;
					camera.Init();
					lock (world.Server.Account)
					{
						Handlers.EndBattle(Session, 0, false);
						// Index 0 is the player's win and index 1 a loss, as the result-state
						// theory maps them.
						Handlers.EndBattle(Session, 1, false);
					}
					world.RunUntil(() => rewards.Count == 4);
					Account account = world.Server.Account;
					// The client's ranked stats after a win and a loss must match the server's
					// account fields one for one.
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
				// Closes any popups the results opened and clears the lobby data so later tests
				// start without them.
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
			// Field 1 is a square and field 2 a circle: (8, 8) is inside the circle, (9, 9) is
			// not.
			Assert.Equal(inside, boundary.IsInside(new Vector2(x, z)));
		}

		[Fact]
		public void QuickSlashNeedsItsMinimumEp()
		{
			Skill quickSlash = DuelingBladesInjector.SkillData.SkillTemplates[10001];
			GamePlayer player = characters.ActivePlayer;
			player.setBattleInfo(new BattleInfo(0, new PlayerStatus(100, 100, 5), Vector3.zero, Quaternion.identity, battleField));
			// With 9 EP Quick Slash can't be used; 10 is the lowest amount that allows it.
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
			// The result depends only on the winner index compared with the player's own index: -1
			// is a tie, the same index is a victory, any other is a defeat.
			Assert.Equal(expected, BattleResultStatusUtil.GetBattleResult(winner, self));
		}
	}
}
