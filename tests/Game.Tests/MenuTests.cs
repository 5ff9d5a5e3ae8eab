using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CalvoTra.DuelingBlades.ClassTree;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Items.PacketData;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.MainMenu;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.DuelingBlades.Rank;
using CalvoTra.UnityCommons.Util;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The main menu's jobs: level locks, routing, "new" badges and the exit confirmation; the
	/// stats page's rank; the class tree.
	/// </summary>
	[Collection("World")]
	public class MenuTests
	{
		private readonly GameWorld world;

		public MenuTests(GameWorld world)
		{
			this.world = world;
		}

		private static GamePlayer Player
		{
			get { return DuelingBladesInjector.CharactersDataContainer.ActivePlayer; }
		}

		private Session Session
		{
			get { return world.Server.Sessions.Last(); }
		}

		private static MainMenuGUIConnector MainMenu
		{
			get { return Object.FindObjectOfType<MainMenuGUIConnector>(); }
		}

		// ---- the main menu ----

		[Fact]
		public void TheMainMenuKeepsLockedMenusShutAndConfirmsExitOnEscape()
		{
			GameWorld.ClosePopups();
			PlayerExp exp = Player.PlayerCommonData.Exp;
			byte level = exp.Level;
			exp.SetLevel(1);
			try
			{
				MainMenu.GoToClassTree();
				MainMenu.GoToSkillShop();
				MainMenu.GoToBlacksmithShop();
				MainMenu.GoToInn();
				MainMenu.GoToItemShop();
			}
			finally
			{
				exp.SetLevel(level);
			}
			AssertPopups(GameWorld.ClosePopups(), "Class Tree Locked Until Level 2!", "Trainer Hall Locked Until Level 2!", "Blacksmith Locked Until Level 3!",
				"Character Info Locked Until Level 4!", "Item Shop Locked Until Level 4!");
			Assert.True(MainMenu.EnabledGUI);
			Assert.Equal(CalvoTra.DuelingBlades.GUIUtility.GUIType.MainMenu, DuelingBladesInjector.GUIStateService.ActiveGUI);

			// The menu's widgets come from the main menu scene, which isn't written: its Update runs
			// as the engine calls it, with Escape down this frame.
			GameObject menuObject = new GameObject("MainMenuNGUI");
			MainMenuNGUI menu = menuObject.AddComponent<MainMenuNGUI>();
			menu.enabled = false;
			menu.guiManager = MainMenu;
			Input.keysDown.Add(KeyCode.Escape);
			try
			{
				menuObject.SendMessage("Update");
			}
			finally
			{
				Input.keysDown.Remove(KeyCode.Escape);
				Object.Destroy(menuObject);
			}
			AssertPopups(GameWorld.ClosePopups(), "Are you sure you want to exit Dueling Blades?");
		}

		// ---- the stats page's rank ----

		[Fact]
		public void TheStatsPageAsksTheServerForTheRank()
		{
			RankService rankService = DuelingBladesInjector.RankService;
			Account account = world.Server.Account;
			List<PlayerRankInfo> received = new List<PlayerRankInfo>();
			OnReceivedPlayerRankInfo onReceived = (info, updated) => received.Add(info);
			rankService.OnReceivedPlayerRankInfo += onReceived;
			List<RankedPlayer> ranked = account.RankedPlayers;
			// Two characters above on the world board (by BP), one on this week's.
			account.RankedPlayers = new List<RankedPlayer>
			{
				new RankedPlayer { Name = "Top", Bp = account.BattlePoints + 100, WeeklyBp = account.WeeklyBattlePoints + 1 },
				new RankedPlayer { Name = "Second", Bp = account.BattlePoints + 1, WeeklyBp = account.WeeklyBattlePoints },
				new RankedPlayer { Name = "Below", Bp = account.BattlePoints, WeeklyBp = account.WeeklyBattlePoints - 1 }
			};
			try
			{
				// What the stats page (InnMenuController.Init) asks; the page's widgets come from the
				// inn scene, which isn't written.
				Assert.True(rankService.RequestPlayerRankInfo());
				world.RunUntil(() => received.Count > 0);
				Assert.Equal(3, received[0].WorldRank);
				Assert.Equal(2, received[0].WeekRank);
				// Among the allies other tests gave (none: no friends rank), below those with more BP.
				List<CalvoTra.Duelingblades.Friends.FbAlly> allies = DuelingBladesInjector.FriendsManager.GetAllies();
				Assert.Equal(allies.Count == 0 ? 0 : 1 + allies.Count(ally => ally.Bp > Player.PlayerCommonData.Bp), received[0].FriendsRank);
			}
			finally
			{
				rankService.OnReceivedPlayerRankInfo -= onReceived;
				account.RankedPlayers = ranked;
			}
			// The page's other values are the player's, as the server sent them.
			Assert.Equal(account.Wins, Player.BattleStats.Wins);
			Assert.Equal(account.Losses, Player.BattleStats.Losses);
			Assert.Equal(account.LongestStreak, Player.BattleStats.LongestStreak);
		}

		// ---- the class tree ----

		[Fact]
		public void TheClassTreeSpendsPointsUndoesUnlocksAClassAndSaves()
		{
			ClassTreeScene scene = ClassTreeScene.Get(this);
			ClassTreeManager tree = DuelingBladesInjector.ClassTreeManager;
			PlayerClass newClass = new[] { PlayerClass.WARRIOR, PlayerClass.THIEF }.First(c => !Player.PlayerCommonData.OwnedClasses.Contains(c));
			byte novice = NoviceLevel();
			int cost = 5 * (3 - novice) + 5;
			GrantClassPoints(System.Math.Max(cost - Player.PlayerCommonData.ClassPoints, 5));
			Assert.True(scene.ClassTreeNewIcon.active);

			MainMenu.GoToClassTree();
			world.RunUntil(() => world.Server.Account.GuiState == CalvoTra.DuelingBlades.GUIUtility.GUIType.ClassTree);
			int points = tree.DisplayedClassPoints;
			Assert.Equal(Player.PlayerCommonData.ClassPoints, points);

			// A touch on the next novice stat buys it on the displayed tree; undo gives it back.
			scene.Touch("ClassAttribute_Novice_" + (novice + 1));
			world.RunUntil(() => tree.IsActiveUpgrade(PlayerClass.NOVICE, novice + 1));
			Assert.Equal(points - 5, tree.DisplayedClassPoints);
			world.RunUntil(() => scene.Gui.ClassTreeObjects.ClassTreePoints.text == (points - 5).ToString());
			scene.Gui.ClassTreeObjects.ButtonUndo.gameObject.SendMessage("OnClick");
			Assert.Equal(points, tree.DisplayedClassPoints);
			Assert.False(tree.IsActiveUpgrade(PlayerClass.NOVICE, novice + 1));

			// The unlock popup is a prefab that isn't written; its YES answer upgrades through the
			// manager, which fills the novice branch first.
			Assert.False(tree.HasUnlockedClass(newClass));
			Assert.True(tree.CanUpgradeClassTree(newClass, 1));
			tree.UpgradeClassTree(newClass, 1);
			Assert.Equal(points - cost, tree.DisplayedClassPoints);
			Assert.True(tree.IsActiveUpgrade(PlayerClass.NOVICE, 3));

			scene.Gui.ClassTreeObjects.ButtonSave.gameObject.SendMessage("OnClick");
			world.RunUntil(() => Player.PlayerCommonData.OwnedClasses.Contains(newClass) && world.Server.Account.GuiState == CalvoTra.DuelingBlades.GUIUtility.GUIType.MainMenu);
			Assert.Equal(points - cost, Player.PlayerCommonData.ClassPoints);
			Assert.Equal(points - cost, world.Server.Account.ClassPoints);
			Assert.Equal(3, world.Server.Account.ClassProgression[PlayerClass.NOVICE]);
			Assert.Equal(1, world.Server.Account.ClassProgression[newClass]);
			Assert.Contains(Player.PlayerCommonData.PlayerStats.GetActiveUpgrades(), u => u.PlayerClass == newClass && u.ProgressionLevel == 1);
			Assert.Equal(Player.PlayerCommonData.ClassPoints >= 5, scene.ClassTreeNewIcon.active);
			Assert.True(MainMenu.EnabledGUI);
		}

		// ---- Rules: the class-tree cost and unlock rule ----

		[Fact]
		public void AClassCostsFivePointsALevelPlusFillingEveryBranchAboveIt()
		{
			ClassTreeScene.Get(this);
			ClassTreeManager tree = DuelingBladesInjector.ClassTreeManager;
			MainMenu.GoToClassTree();
			world.RunUntil(() => world.Server.Account.GuiState == CalvoTra.DuelingBlades.GUIUtility.GUIType.ClassTree);
			try
			{
				// KNIGHT level 1 under WARRIOR (top 4) under NOVICE (top 3).
				int cost = 5 + 5 * (4 - UpgradeLevel(PlayerClass.WARRIOR)) + 5 * (3 - NoviceLevel());
				Assert.False(tree.HasUnlockedClass(PlayerClass.KNIGHT));
				tree.DisplayedClassPoints = cost - 1;
				Assert.False(tree.CanUpgradeClassTree(PlayerClass.KNIGHT, 1));
				tree.DisplayedClassPoints = cost;
				Assert.True(tree.CanUpgradeClassTree(PlayerClass.KNIGHT, 1));

				tree.UpgradeClassTree(PlayerClass.KNIGHT, 1);
				Assert.Equal(0, tree.DisplayedClassPoints);
				Assert.True(tree.HasUnlockedClass(PlayerClass.KNIGHT));
				Assert.True(tree.IsActiveUpgrade(PlayerClass.WARRIOR, 4));
				Assert.True(tree.IsActiveUpgrade(PlayerClass.NOVICE, 3));
				Assert.False(tree.IsActiveUpgrade(PlayerClass.KNIGHT, 2));

				// HOLY_KNIGHT level 1 also fills its parent KNIGHT, at 1, to the top.
				tree.DisplayedClassPoints = 5;
				Assert.False(tree.CanUpgradeClassTree(PlayerClass.HOLY_KNIGHT, 1));
			}
			finally
			{
				tree.RevertChanges();
				Object.FindObjectOfType<ClassTreeController>().ExitClassTree();
			}
			Assert.False(tree.HasUnlockedClass(PlayerClass.KNIGHT));
			Assert.Equal(Player.PlayerCommonData.ClassPoints, tree.DisplayedClassPoints);
			world.RunUntil(() => world.Server.Account.GuiState == CalvoTra.DuelingBlades.GUIUtility.GUIType.MainMenu);
		}

		[Fact]
		public void EscapeWithTheClassUnlockPopupOpenAnswersItNo()
		{
			ClassTreeScene scene = ClassTreeScene.Get(this);
			MainMenu.GoToClassTree();
			world.RunUntil(() => world.Server.Account.GuiState == CalvoTra.DuelingBlades.GUIUtility.GUIType.ClassTree);
			// The unlock popup (Prefabs/ClassTree/CLASS_*) isn't written: an object with its YES and
			// NO buttons and the handler ShowPlayerClassPopup would keep.
			GameObject popup = new GameObject("CLASS_WARRIOR");
			new GameObject("YES").transform.parent = popup.transform;
			new GameObject("NO").transform.parent = popup.transform;
			List<bool> answers = new List<bool>();
			typeof(ClassTreeNGUI).GetField("activeUnlockClassPopupObject", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(scene.Gui, popup);
			typeof(ClassTreeNGUI).GetField("OnConfirmationPopupResponseHandler", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(scene.Gui, new System.Action<bool>(answers.Add));
			Input.keysDown.Add(KeyCode.Escape);
			try
			{
				Engine.Step();
				Assert.Equal(new[] { false }, answers);
				Assert.Null(typeof(ClassTreeNGUI).GetField("activeUnlockClassPopupObject", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene.Gui));
			}
			finally
			{
				Input.keysDown.Remove(KeyCode.Escape);
				Object.Destroy(popup);
				Object.FindObjectOfType<ClassTreeController>().ExitClassTree();
			}
			world.RunUntil(() => world.Server.Account.GuiState == CalvoTra.DuelingBlades.GUIUtility.GUIType.MainMenu);
		}

		// ---- Helpers ----

		private static byte NoviceLevel()
		{
			return UpgradeLevel(PlayerClass.NOVICE);
		}

		private static byte UpgradeLevel(PlayerClass playerClass)
		{
			ClassProgressionInfo upgrade = Player.PlayerCommonData.PlayerStats.GetActiveUpgrades().FirstOrDefault(u => u.PlayerClass == playerClass);
			return upgrade == null ? (byte) 0 : upgrade.ProgressionLevel;
		}

		/// <summary>
		/// At least level 2 (the class tree's): the server gives the exp and tells the client
		/// (SM_CHARACTER_UPDATE); the level-up popups are closed.
		/// </summary>
		private void EnsureClassTreeLevel()
		{
			if (Player.PlayerCommonData.Level < MainMenuLockManager.CLASS_TREE_UNLOCK_LEVEL)
			{
				lock (world.Server.Account)
				{
					world.Server.Account.Exp = System.Math.Max(world.Server.Account.Exp, 90);
					Handlers.SendCharacterUpdate(Session, exp: true);
				}
				world.RunUntil(() => Player.PlayerCommonData.Level >= MainMenuLockManager.CLASS_TREE_UNLOCK_LEVEL);
			}
			GameWorld.ClosePopups();
		}

		/// <summary>
		/// The account earns class points; the client asks for its class info
		/// (CM_CLASS_PROGRESSION_INFO) and takes them from the answer.
		/// </summary>
		private void GrantClassPoints(int points)
		{
			int expected;
			lock (world.Server.Account)
			{
				expected = world.Server.Account.ClassPoints += points;
			}
			DuelingBladesInjector.IServerConnectionService.RequestClassInfo();
			world.RunUntil(() => Player.PlayerCommonData.ClassPoints == expected);
		}

		/// <summary>
		/// One popup per message, in order, each showing it.
		/// </summary>
		private static void AssertPopups(List<List<string>> popups, params string[] messages)
		{
			Assert.Equal(messages.Length, popups.Count);
			for (int i = 0; i < messages.Length; i++)
			{
				Assert.Contains(messages[i], popups[i]);
			}
		}


		/// <summary>
		/// The class tree scene's objects that its code looks up, made once per world: the tree
		/// (ClassTreeController with its collider, camera and one node per class sphere and class
		/// stat, named as the controller looks them up, each with a renderer), the ClassTreeGUI
		/// (ClassTreeNGUI with its save, undo and reset buttons and points label) under it, and
		/// the main menu's NewContentMainMenuNGUI with its badge objects.
		/// </summary>
		private class ClassTreeScene
		{
			private static ClassTreeScene scene;

			public ClassTreeController Controller;
			public ClassTreeNGUI Gui;
			public GameObject ClassTreeNewIcon;

			public static ClassTreeScene Get(MenuTests tests)
			{
				tests.EnsureClassTreeLevel();
				if (scene == null)
				{
					scene = new ClassTreeScene();
					tests.world.RunUntil(() => scene.ClassTreeNewIcon.active == DuelingBladesInjector.NewContentService.IsNewCp);
				}
				return scene;
			}

			private ClassTreeScene()
			{
				ClassTreeData data = DuelingBladesInjector.ClassTreeData;
				GameObject root = new GameObject("ClassTree");
				root.active = false;
				root.AddComponent<BoxCollider>();
				Controller = root.AddComponent<ClassTreeController>();
				Controller.ClassTreeCamera = new GameObject("ClassTreeCamera").AddComponent<Camera>();
				Controller.ClassTreeCamera.transform.position = new Vector3(0, 0, -50);
				Controller.classBuddleEffectsTemplate = new GameObject("ClassBubbleEffects");
				PlayerClass[] classes = (PlayerClass[]) typeof(ClassTreeController).GetField("ActiveClasses", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Controller);
				for (int column = 0; column < classes.Length; column++)
				{
					string className = StringUtil.FormatFirstUpperCaseOnly(classes[column].ToString());
					Node(root, ClassTreeController.CLASS_SPHERE_PREFIX + className, column, 0);
					foreach (int id in data.GetClassBranchTemplate(classes[column]).PlayerStats.Keys)
					{
						Node(root, ClassTreeController.CLASS_STAT_PREFIX + className + "_" + id, column, id);
					}
				}

				GameObject guiObject = new GameObject("ClassTreeGUI");
				guiObject.transform.parent = root.transform;
				Gui = guiObject.AddComponent<ClassTreeNGUI>();
				Gui.ClassTreeObjects = new ClassTreeNGUI.ClassTreeElements
				{
					ButtonSave = new GameObject("ButtonSave").AddComponent<UIButton>(),
					ButtonUndo = new GameObject("ButtonUndo").AddComponent<UIButton>(),
					ButtonReset = new GameObject("ButtonReset").AddComponent<UIButton>(),
					ClassTreePoints = new GameObject("ClassTreePoints").AddComponent<UILabel>()
				};
				foreach (Component widget in new Component[] { Gui.ClassTreeObjects.ButtonSave, Gui.ClassTreeObjects.ButtonUndo, Gui.ClassTreeObjects.ButtonReset, Gui.ClassTreeObjects.ClassTreePoints })
				{
					widget.transform.parent = guiObject.transform;
				}
				// Shut, as the controller leaves the tree while another screen shows.
				root.active = true;
				root.collider.enabled = false;
				foreach (Transform child in root.transform)
				{
					child.gameObject.SetActiveRecursively(false);
				}

				GameObject badgesObject = new GameObject("NewContentMainMenu");
				badgesObject.active = false;
				NewContentMainMenuNGUI badges = badgesObject.AddComponent<NewContentMainMenuNGUI>();
				badges.missionNewIcon = new GameObject("MissionNew");
				badges.classTreeNewIcon = ClassTreeNewIcon = new GameObject("ClassTreeNew");
				badges.skillsNewIcon = new GameObject("SkillsNew");
				badges.itemShopNewIcon = new GameObject("ItemShopNew");
				badges.trainingNewIcon = new GameObject("TrainingNew");
				badges.alliesNewIcon = new GameObject("AlliesNew");
				badges.rankingNewIcon = new GameObject("RankingNew");
				badges.characterNewIcon = new GameObject("CharacterNew");
				badgesObject.active = true;
			}

			/// <summary>
			/// A node on the tree's plane in front of the camera: a column per class, a row per stat.
			/// </summary>
			private static void Node(GameObject root, string name, int column, int row)
			{
				GameObject node = new GameObject(name);
				node.transform.parent = root.transform;
				node.transform.position = new Vector3(15 * (column + 1), 15 * row, 0);
				node.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
			}

			/// <summary>
			/// A touch on the node, from the tree's camera, for one frame.
			/// </summary>
			public void Touch(string nodeName)
			{
				Vector3 screen = Controller.ClassTreeCamera.WorldToScreenPoint(Controller.transform.FindChild(nodeName).position);
				Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(screen.x, screen.y) } };
				Engine.Step();
				Input.touches = new Touch[0];
			}
		}
	}
}
