/*
 * Drives the running game client through the player's flows against the server of the shared
 * "World" fixture, and checks both the client's state and the server's Account. Each test changes
 * the shared account under a lock on it and sends the change with a Handlers call or a client
 * request. It then waits with world.RunUntil for the client to catch up and, in finally blocks,
 * puts the account and the client back as they were, because every test in the collection shares
 * one world. CreationScene builds the character creation screen in code and tears it down into the
 * main menu. AccountSnapshot and RestorePlayer undo a character created over the world's own, and
 * TopBar builds the top menu the same way for the class switch.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.LoadLevelUtility;
using CalvoTra.DuelingBlades.MainMenu;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Animation;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.StartupPage.CM;
using CalvoTra.UnityCommons.Util.Loading;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The player's jobs: character creation, the player's data from the server, the top bar and
	/// the class switch.
	/// </summary>
	[Collection("World")]
	public class PlayerTests
	{
		/// <summary>
		/// The collection fixture, shared by every class in the "World" collection; its server and
		/// client outlive each test, so each test must leave them as it found them.
		/// </summary>
		private readonly GameWorld world;

		public PlayerTests(GameWorld world)
		{
			this.world = world;
			// A popup left up by another test would queue the ones these jobs open.
			for (int i = 0; i < 10 && DuelingBladesInjector.PopupService.IsDisplayingPopup(); i++)
			{
				// The loop stops after 10 closes, so a popup service that keeps reporting a popup
				// can't hang the constructor.
				DuelingBladesInjector.PopupService.CloseDisplayedPopup();
			}
		}

		private static GamePlayer Player
		{
			// Read on each access, because the creation tests replace the active player and
			// RestorePlayer puts the world's player back.
			get { return DuelingBladesInjector.CharactersDataContainer.ActivePlayer; }
		}

		private Session Session
		{
			// The most recently opened server session; every Handlers push in these tests is sent
			// to it.
			get { return world.Server.Sessions.Last(); }
		}

		// ---- character creation ----

		[Fact]
		public void CreatingACharacterTheAccountHasNoRoomForShowsTheErrorAndGivesCreateBack()
		{
			// The constructor returns only once the screen is up and unblocked, and the using
			// block runs Dispose back to the main menu even when an assert fails.
			using (CreationScene scene = new CreationScene(world))
			{
				// One gender step lands on FEMALE. The right hair arrow then moves from the first
				// female hair pair (201) to the second (202), whose label the game data gives as
				// Ponytail.
				scene.Click(scene.Screen.CharacterOptions.ButtonGenderRight);
				scene.Click(scene.Screen.CharacterOptions.ButtonHairRight);
				Assert.Equal("Ponytail", scene.Screen.CharacterOptions.LabelHair.text);
				Assert.Equal(Gender.FEMALE, scene.Controller.PlayerGender);
				Assert.Equal(202, scene.Controller.EquippableItemTemplates[EquipSlot.HAIR].Appearance.Id);

				// The harmless mistake: a two-letter name is refused by the screen's own rule, and
				// nothing is sent.
				List<CharacterCreationResult> results = scene.Results;
				// Create types the name and confirms it; the rule is checked on Confirm, so
				// afterwards the confirmation window is closed and a popup carries the rule's
				// text.
				scene.Create("Al");
				Assert.Contains("Must create a name with 3 to 16 LETTERS", string.Join("|", GameWorld.PopupMessages()));
				Assert.True(scene.Screen.ButtonCreate.gameObject.active);
				Assert.False(scene.Screen.ConfirmationWindow.RootConfirmationWindow.active);
				// Closes the rule's popup so that it doesn't sit over the error popup the next
				// step looks for.
				DuelingBladesInjector.PopupService.CloseDisplayedPopup();

				// A valid name goes out, and the Create button stays hidden until the answer comes
				// back.
				scene.Create("Heroine");
				Assert.False(scene.Screen.ButtonCreate.gameObject.active);
				world.RunUntil(() => results.Count == 1);

				// The world's account already has its character, and the server refuses a second
				// one with NO_FREE_SLOTS. The screen unblocks and shows its error popup, and the
				// account keeps the name Hero.
				Assert.Equal(CharacterCreationResult.NO_FREE_SLOTS, results[0]);
				Assert.True(scene.Screen.ButtonCreate.gameObject.active);
				Assert.False(scene.Controller.blockGUI);
				Assert.Contains("An internal error", string.Join("|", GameWorld.PopupMessages()));
				Assert.Equal("Hero", world.Server.Account.Name);
			}
		}

		[Fact]
		public void CreatingACharacterMakesItTheActivePlayerWithTheChosenLook()
		{
			// The world's player is kept so the finally block can make it active again after the
			// created character replaces it.
			GamePlayer hero = Player;
			using (CreationScene scene = new CreationScene(world))
			{
				// Taken before any change, so Restore brings back the account's character flag,
				// name and lists as the world set them.
				AccountSnapshot snapshot = new AccountSnapshot(world.Server.Account);
				try
				{
					// The client and the server's account as they are before a first character.
					lock (world.Server.Account)
					{
						// An account without a character, so the server creates one instead of
						// answering NO_FREE_SLOTS.
						world.Server.Account.HasCharacter = false;
						world.Server.Account.Name = null;
					}
					// Cleared so that a non-null Player below can only be the created character.
					DuelingBladesInjector.CharactersDataContainer.ActivePlayer = null;

					// Female with the right face arrow: hair stays 201, face becomes 402, and top
					// and pants are the first female starters, item 1101 and item 1201 worn as
					// appearance 1401.
					scene.Click(scene.Screen.CharacterOptions.ButtonGenderLeft);
					scene.Click(scene.Screen.CharacterOptions.ButtonFaceRight);
					scene.Create("Newbie Two");
					// Waits for the result, for the new player with its inventory and for the main
					// menu, which comes up once the created character has loaded.
					world.RunUntil(() => scene.Results.Count == 1 && Player != null && Player.PlayerInventory.Items.Count > 0
						&& DuelingBladesInjector.GUIStateService.ActiveGUI == CalvoTra.DuelingBlades.GUIUtility.GUIType.MainMenu);

					Account account = world.Server.Account;
					Assert.Equal(CharacterCreationResult.CREATED, scene.Results[0]);
					Assert.Equal("Newbie Two", account.Name);
					Assert.False(account.IsMale);
					// Template ids per slot as the server stored them; pants are item 1201 with
					// appearance 1401, from Starters(1201, 1401).
					Assert.Equal(new[] { 201, 402, 1101, 1201 }, new[] { EquipSlot.HAIR, EquipSlot.FACE, EquipSlot.TOP, EquipSlot.PANTS }
						.Select(slot => account.Items.First(item => item.Slot == slot).TemplateId));
					Assert.Equal(1401, account.Items.First(item => item.Slot == EquipSlot.PANTS).AppearanceId);

					Assert.NotSame(hero, Player);
					Assert.Equal("Newbie Two", Player.Name);
					Assert.Equal(Gender.FEMALE, Player.PlayerCommonData.Gender);
					Assert.Equal(account.Gold, Player.PlayerCommonData.Gold);
					// The connector's female preview object has become the player's creature.
					// Dispose skips destroying it for that reason, so the next line destroys it.
					Assert.Same(scene.Connector.GetType().GetField("displayedFemaleCharacter", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene.Connector),
						Player.CreatureGameObject);
					Assert.Equal(402, Player.PlayerInventory.GetEquippedItem(PlayerClass.NOVICE, EquipSlot.FACE).Appearance.Id);
					Object.Destroy(Player.CreatureGameObject);
				}
				finally
				{
					// Restore runs first so that the reload RestorePlayer sends brings back the
					// world's account, not the created one.
					snapshot.Restore();
					RestorePlayer(hero);
				}
			}
		}

		// ---- the player's data from the server ----

		[Fact]
		public void TheServersCharacterUpdateChangesThePlayerAndALevelUpShowsItsPopupAndStartsMissions()
		{
			Account account = world.Server.Account;
			PlayerCommonData data = Player.PlayerCommonData;
			int expBefore = account.Exp;
			byte levelBefore = account.Level;
			// A copy, because the account's list is edited below and has to be put back whole.
			List<ActiveMission> missions = account.ActiveMissions.ToList();
			// A player at level 1 whom mission 3 (minimum level 2) waits for.
			lock (account)
			{
				// Level 1 with 0 exp lets one update raise exactly one level; mission 3 is removed
				// so that the level-up can start it again.
				account.Exp = 0;
				account.Level = 1;
				account.ActiveMissions.RemoveAll(mission => mission.MissionId == 3);
			}
			// Brings the client to level 1 before the baseline values below are read from it.
			Reload();
			byte level = data.Level;
			int classPoints = data.ClassPoints;
			long replenished = data.LastApReplenishTimeMs;
			// Counts OnPlayerLeveledUp calls; the handler is removed in finally so that later
			// level-ups don't reach this counter.
			int levelUps = 0;
			PlayerExp.PlayerLeveledUp onLevelUp = () => levelUps++;
			DuelingBladesInjector.CharactersDataContainer.OnPlayerLeveledUp += onLevelUp;
			try
			{
				lock (account)
				{
					// Each value differs from the client's, so the combined assert below can pass
					// only once every part of the update has arrived.
					account.Ap = data.Ap + 7;
					account.Gold = data.Gold + 25;
					account.Diamonds = data.Diamonds + 2;
					account.SlotMachineSpins = data.SlotMachineSpins + 1;
					account.SkillEquipLevel = (byte) (data.SkillEquipLevel + 1);
					// Exactly the threshold of the next level, so the level moves by one: from 1,
					// the threshold of 2 gives level 2, not 3.
					account.Exp = DuelingBladesInjector.PlayerExpData.GetExpForLevel((byte) (level + 1));
					// Sent while the lock is held, so the packet carries the values just written
					// and nothing else that locks the account changes them in between.
					Handlers.SendCharacterUpdate(Session, ap: true, gold: true, skillSlots: true, exp: true, diamonds: true, spins: true, replenish: true);
				}
				// The level changes once the exp arrives; the asserts below read the other fields
				// of the same update without waiting again.
				world.RunUntil(() => data.Level == level + 1);

				Assert.Equal(new[] { account.Ap, account.Gold, account.Diamonds, account.SlotMachineSpins, account.SkillEquipLevel, account.Exp },
					new[] { data.Ap, data.Gold, data.Diamonds, data.SlotMachineSpins, data.SkillEquipLevel, data.Exp.Exp });
				// The replenish flag stamps a newer AP replenish time than the one read after the
				// reload.
				Assert.True(data.LastApReplenishTimeMs > replenished);
				Assert.Equal(1, levelUps);
				// One level gained gives 5 class points, and the server and the client count the
				// same.
				Assert.Equal(classPoints + 5, data.ClassPoints);
				Assert.Equal(level + 1, account.Level);
				Assert.Equal(classPoints + 5, account.ClassPoints);
				// The level-up popup, which finally closes.
				Assert.True(DuelingBladesInjector.PopupService.IsDisplayingPopup());
				// Mission 3 starts with the level-up, on both sides.
				Assert.True(Player.PlayerMissions.HasActiveMission(3));
				Assert.Contains(account.ActiveMissions, mission => mission.MissionId == 3);
			}
			finally
			{
				DuelingBladesInjector.CharactersDataContainer.OnPlayerLeveledUp -= onLevelUp;
				// Closes the level-up popup before the account is rewound.
				DuelingBladesInjector.PopupService.CloseDisplayedPopup();
				lock (account)
				{
					account.Exp = expBefore;
					account.Level = levelBefore;
					account.ClassPoints = classPoints;
					// Undoes the +1 set above. AP, gold, diamonds and spins stay as the update
					// left them.
					account.SkillEquipLevel--;
					account.ActiveMissions.Clear();
					account.ActiveMissions.AddRange(missions);
				}
				// Makes the client match the rewound account again, including its saved missions.
				Reload();
			}
		}

		[Fact]
		public void TwoLevelsGainedInOneUpdateGiveClassPointsForEachLevel()
		{
			Account account = world.Server.Account;
			PlayerCommonData data = Player.PlayerCommonData;
			int expBefore = account.Exp;
			byte levelBefore = account.Level;
			// Read before the reset; setting level 1 leaves class points as they are.
			int classPoints = account.ClassPoints;
			List<ActiveMission> missions = account.ActiveMissions.ToList();
			lock (account)
			{
				account.Exp = 0;
				account.Level = 1;
			}
			Reload();
			try
			{
				lock (account)
				{
					// The exp of level 3, reached from level 1: two levels in one update, so 5 + 5
					// = 10 class points.
					account.Exp = DuelingBladesInjector.PlayerExpData.GetExpForLevel(3);
					Handlers.SendCharacterUpdate(Session, exp: true);
				}
				world.RunUntil(() => data.Level == 3);

				// The server counts 5 per level gained; the client agrees.
				Assert.Equal(classPoints + 10, account.ClassPoints);
				// The client's total matches the server's after both level-ups.
				Assert.Equal(account.ClassPoints, data.ClassPoints);
			}
			finally
			{
				// A level-up popup per level: one shown, one queued.
				DuelingBladesInjector.PopupService.ClearPopupQueue();
				// The queue is cleared first so that closing the shown popup doesn't bring the
				// queued one up.
				DuelingBladesInjector.PopupService.CloseDisplayedPopup();
				lock (account)
				{
					account.Exp = expBefore;
					account.Level = levelBefore;
					account.ClassPoints = classPoints;
					account.ActiveMissions.Clear();
					account.ActiveMissions.AddRange(missions);
				}
				// Brings the client back in line with the restored level, exp and class points.
				Reload();
			}
		}

		[Fact]
		public void ItemsUpdateAddsCountsEquipsAndRemovesItemsOfTheInventory()
		{
			Account account = world.Server.Account;
			PlayerInventory inventory = Player.PlayerInventory;
			// The account must already hold a stack of item 5001. Its count change and the new
			// sword go out in one items update.
			GameServer.Item potions = account.Items.First(item => item.TemplateId == 5001);
			GameServer.Item sword;
			lock (account)
			{
				potions.Count += 2;
				// A new item 2002 that carries a weapon slot and appearance on the server; the
				// client still shows it unequipped, as asserted below.
				sword = account.AddItem(2002, 1);
				sword.Slot = EquipSlot.WEAPON;
				sword.AppearanceId = 2002;
				Handlers.SendItemsUpdate(Session, ItemChange.Counted(potions), ItemChange.Added(sword));
			}
			// The sword's Oid appearing means the update was applied, including the counted stack.
			world.RunUntil(() => inventory.Items.ContainsKey(sword.Oid));

			Assert.Equal(potions.Count, inventory.Items[potions.Oid].Count);
			// The count change updated the existing stack instead of adding a second one.
			Assert.Equal(1, inventory.Items.Values.Count(item => item.Template.ItemId == 5001));
			EquippableItem clientSword = Assert.IsType<EquippableItem>(inventory.Items[sword.Oid]);
			Assert.Equal(2002, clientSword.Appearance.Id);
			Assert.False(clientSword.IsEquipped);

			lock (account)
			{
				// Undoes the +2 and removes the sword, so the account and the inventory end as
				// they began.
				potions.Count -= 2;
				account.Items.Remove(sword);
				Handlers.SendItemsUpdate(Session, ItemChange.Counted(potions), ItemChange.Removed(sword));
			}
			world.RunUntil(() => !inventory.Items.ContainsKey(sword.Oid));
			Assert.Equal(potions.Count, inventory.Items[potions.Oid].Count);
		}

		// ---- the top bar and the class switch ----

		[Fact]
		public void TheTopBarShowsThePlayerAndSwitchingClassMakesTheOwnedClassActive()
		{
			Account account = world.Server.Account;
			PlayerCommonData data = Player.PlayerCommonData;
			// Records whether WARRIOR was owned, so that finally removes it only if this test
			// granted it.
			bool ownedBefore = account.ClassProgression.ContainsKey(PlayerClass.WARRIOR);
			// Built in code; its MenuTopNGUI component fills the labels from the player's data
			// over the next frames.
			TopBar bar = new TopBar();
			try
			{
				// Once the coin label equals the gold, the bar has filled its labels.
				world.RunUntil(() => bar.Menu.topMenuBar.lblCoin.text == data.Gold.ToString());
				MenuTopNGUI.TopMenuBar labels = bar.Menu.topMenuBar;
				Assert.Equal(new[] { "Hero", data.Level.ToString(), data.Ap.ToString(), data.Gold.ToString(), data.Diamonds.ToString(), "Novice" },
					new[] { labels.lblPlayerName.text, labels.lblLevel.text, labels.lblEnergy.text, labels.lblCoin.text, labels.lblDiamond.text, labels.lblPlayerClass.text });
				// The exp bar's fill is the exp percent scaled to 0..1; for example, 45 percent
				// gives 0.45.
				Assert.Equal(data.Exp.Percent / 100f, labels.fillLevelBar.fillAmount);

				// A class not owned: nothing is sent, however many frames run.
				bar.Click("Button_Warrior");
				// A condition that never holds makes frames run for the whole 0.3 span, giving a
				// request time to reach the server if one were sent.
				Engine.RunUntil(() => false, 0.3f);
				Assert.Equal(PlayerClass.NOVICE, account.PlayerClass);

				lock (account)
				{
					// Keeps an existing WARRIOR entry or adds one at 1, then tells the client
					// which classes it owns.
					account.ClassProgression[PlayerClass.WARRIOR] = account.ClassProgression.ContainsKey(PlayerClass.WARRIOR) ? account.ClassProgression[PlayerClass.WARRIOR] : (byte) 1;
					Handlers.SendClassProgressionInfo(Session);
				}
				world.RunUntil(() => data.OwnedClasses.Contains(PlayerClass.WARRIOR));
				// With the class owned, the same click sends the switch, and the server answers
				// with the new class.
				bar.Click("Button_Warrior");
				world.RunUntil(() => data.PlayerClassTemplate.PlayerClass == PlayerClass.WARRIOR);
				Assert.Equal(PlayerClass.WARRIOR, account.PlayerClass);
				// The new class wears the gear of the class left, as the server equipped it.
				Assert.True(Player.PlayerInventory.HasEquippedItemInSlot(PlayerClass.WARRIOR, EquipSlot.WEAPON));
				// The class label changes after the class itself, so it gets its own wait.
				world.RunUntil(() => labels.lblPlayerClass.text != "Novice");
			}
			finally
			{
				// Switches back only if the class actually changed, so an early failure doesn't
				// add a needless switch.
				if (data.PlayerClassTemplate.PlayerClass != PlayerClass.NOVICE)
				{
					bar.Click("Button_Novice");
					world.RunUntil(() => data.PlayerClassTemplate.PlayerClass == PlayerClass.NOVICE);
				}
				if (!ownedBefore)
				{
					lock (account)
					{
						account.ClassProgression.Remove(PlayerClass.WARRIOR);
						Handlers.SendClassProgressionInfo(Session);
					}
					world.RunUntil(() => !data.OwnedClasses.Contains(PlayerClass.WARRIOR));
				}
				// Every widget was parented to Root, so this one Destroy removes the whole bar.
				Object.Destroy(bar.Root);
			}
			// Checked after cleanup: the account is NOVICE again whatever happened above.
			Assert.Equal(PlayerClass.NOVICE, account.PlayerClass);
		}

		// ---- Rules ----

		/// <summary>
		/// The name rule: 3 to 16 letters, spaces or underscores; the screen sends only a name that
		/// keeps it (the Create button hides while the request runs).
		/// </summary>
		[Theory]
		[InlineData("Bob 2", false)]
		[InlineData("Sir Lance_Alot", true)]
		public void TheCreationScreenSendsOnlyANameOf3To16LettersSpacesOrUnderscores(string name, bool sent)
		{
			using (CreationScene scene = new CreationScene(world))
			{
				scene.Create(name);
				// A name that goes out hides the Create button while its request runs, so a hidden
				// button means the name was sent.
				Assert.Equal(sent, !scene.Screen.ButtonCreate.gameObject.active);
				if (sent)
				{
					// Waits for the answer so that it can't arrive during the next test.
					world.RunUntil(() => scene.Results.Count == 1);
				}
				else
				{
					Assert.Contains("3 to 16 LETTERS", string.Join("|", GameWorld.PopupMessages()));
				}
			}
		}

		/// <summary>
		/// Level thresholds of player_exp.xml: a level starts at its threshold, one exp short stays
		/// below; the server's level and the client's agree.
		/// </summary>
		[Theory]
		[InlineData(89, 1)]
		[InlineData(90, 2)]
		public void TheLevelFollowsTheExpThresholdsOfPlayerExp(int exp, int level)
		{
			// A fresh PlayerExp that starts at level 1, separate from the player's own.
			PlayerExp playerExp = new PlayerExp(DuelingBladesInjector.PlayerExpData, 1);
			playerExp.SetExp(exp);
			Assert.Equal(level, playerExp.Level);
			// Exp past the level's threshold: for 90 at level 2 it is 90 minus the level-2
			// threshold, which is 0 when the level starts at 90, as this case says.
			Assert.Equal(exp - DuelingBladesInjector.PlayerExpData.GetExpForLevel((byte) level), playerExp.ExpGainedOnThisLevel);
		}

		/// <summary>
		/// The client asks to load its character again; the server's answer brings every value of
		/// the account (SM_LOAD_CHARACTER_RESPONSE, items, skills, class progression, missions).
		/// </summary>
		private void Reload()
		{
			Account account = world.Server.Account;
			PlayerCommonData data = Player.PlayerCommonData;
			// The answer updates the existing PlayerCommonData in place, which is why the data
			// read above can be polled.
			DuelingBladesInjector.IConnection.SendPacket(new CM_LOAD_CHARACTER_TEMPLATE(false));
			// The condition covers each field the tests change, so no test goes on with a partly
			// applied answer.
			world.RunUntil(() => data.Exp.Exp == account.Exp && data.Level == account.Level && data.ClassPoints == account.ClassPoints
				&& data.SkillEquipLevel == account.SkillEquipLevel && Player.PlayerMissions.ActiveMissionsCount == account.ActiveMissions.Count);
		}

		/// <summary>
		/// The top bar's object as the NGUI main menu holds it: MenuTopNGUI with its labels and
		/// buttons, and the class window with a button per class named "..._Class".
		/// </summary>
		private sealed class TopBar
		{
			/// <summary>
			/// Parent of every widget, so that Click can find buttons by name and a single Destroy
			/// removes the bar.
			/// </summary>
			public readonly GameObject Root = new GameObject("MenuTop");
			public readonly MenuTopNGUI Menu;

			public TopBar()
			{
				Menu = Root.AddComponent<MenuTopNGUI>();
				Menu.defaultText = new MenuTopNGUI.DefaultTextInfo();
				// Every reference the component reads is set, each on its own named child object.
				Menu.topMenuBar = new MenuTopNGUI.TopMenuBar
				{
					fillLevelBar = Widget<UIFilledSprite>("LevelBar"), spriteStar = Widget<UISprite>("Star"), lblLevelBoostClock = Widget<UILabel>("BoostClock"),
					lblLevel = Widget<UILabel>("Level"), lblEnergy = Widget<UILabel>("Energy"), btnAddEnergy = Widget<UIButton>("AddEnergy"),
					lblPlayerName = Widget<UILabel>("PlayerName"), lblCoin = Widget<UILabel>("Coin"), btnAddCoin = Widget<UIButton>("AddCoin"),
					lblDiamond = Widget<UILabel>("Diamond"), btnAddDiamond = Widget<UIButton>("AddDiamond"), btnOptions = Widget<UIButton>("Options"),
					lblPlayerClass = Widget<UILabel>("PlayerClass"), btnPlayerClass = Widget<UIButton>("PlayerClassButton"),
				};
				// One group for each of the six classes listed. A button's name keeps only the
				// first letter upper case: WARRIOR gives Button_Warrior, the name Click is given.
				Menu.chooseClassWindow = new MenuTopNGUI.ChooseClassWindow
				{
					CloseClassWindowButton = Widget<UIButton>("CloseClassWindow"),
					ClassChangeBaseObject = Widget<Transform>("ClassWindow").gameObject,
					NoviceButton = Widget<Transform>("Button_Novice").gameObject,
					SelectedSprite = Widget<Transform>("Selected").gameObject,
					UnlockableClassGroups = new[] { PlayerClass.THIEF, PlayerClass.WARRIOR, PlayerClass.KNIGHT, PlayerClass.SAMURAI, PlayerClass.ROGUE, PlayerClass.NINJA }
						.Select(playerClass => new MenuTopNGUI.UnlockableClassGroup
						{
							PlayerClass = playerClass, ClassImage = Widget<UISprite>("Image_" + playerClass), ClassLabel = Widget<UILabel>("Label_" + playerClass),
							ClassButton = Widget<Transform>("Button_" + playerClass.ToString().Substring(0, 1) + playerClass.ToString().Substring(1).ToLower()).gameObject,
							LockedImage = Widget<Transform>("Locked_" + playerClass).gameObject,
						}).ToArray(),
				};
			}

			private T Widget<T>(string name) where T : Component
			{
				GameObject widget = new GameObject(name);
				widget.transform.parent = Root.transform;
				// Every GameObject already has a Transform, which AddComponent can't add a second
				// time, so a Transform is fetched and other types are added.
				return typeof(T) == typeof(Transform) ? widget.GetComponent<T>() : widget.AddComponent<T>();
			}

			/// <summary>
			/// Opens the class window from the top bar's class button and clicks a class in it.
			/// </summary>
			public void Click(string classButton)
			{
				// NGUI buttons take clicks as an OnClick message; the class window has to be
				// showing before a class in it can be clicked.
				Menu.topMenuBar.btnPlayerClass.SendMessage("OnClick");
				Assert.True(Menu.chooseClassWindow.ClassChangeBaseObject.active);
				// Find searches only Root's direct children, which is where Widget put every
				// button.
				Root.transform.Find(classButton).gameObject.SendMessage("OnClick");
			}
		}

		/// <summary>
		/// Makes the world's player active again, as the client's reload brings it (CM_LOAD_CHARACTER,
		/// the server's data, then SM_CONNECTION_STATE 2 takes the creation screen to the main menu).
		/// </summary>
		private void RestorePlayer(GamePlayer hero)
		{
			DuelingBladesInjector.CharactersDataContainer.ActivePlayer = hero;
			// Leaves only the world's player in Players, dropping the created one.
			DuelingBladesInjector.CharactersDataContainer.Players.Clear();
			DuelingBladesInjector.CharactersDataContainer.AddPlayer(hero);
			GameObject.Find("GUIManager").GetComponent<GUIManager>().EnableGUI<PlayerCreationGUIConnector>();
			DuelingBladesInjector.IConnection.SendPacket(new CM_LOAD_CHARACTER_TEMPLATE(false));
			// Also waits for loading to finish, so the next test starts with the player's data and
			// GUI complete.
			world.RunUntil(() => DuelingBladesInjector.GUIStateService.ActiveGUI == CalvoTra.DuelingBlades.GUIUtility.GUIType.MainMenu
				&& !DuelingBladesInjector.ILoadingTaskUtil.InProgress());
		}

		/// <summary>
		/// The creation scene's objects that PlayerCreationGUIConnector looks up: "GUI" with the NGUI
		/// creation screen and its widgets, "PlayerCreationElements" with the connector and its
		/// starter items (the ids of the shipped item and appearance data). The scene's loading tasks
		/// (SM_LOAD_CHARACTER_RESPONSE's without the scene load) then enable the GUI and build both
		/// previews. Dispose returns to the main menu.
		/// </summary>
		private sealed class CreationScene : System.IDisposable
		{
			private readonly GameWorld world;
			private readonly GameObject gui;
			private readonly GameObject elements;
			public readonly PlayerCreationNGUI Screen;
			public readonly PlayerCreationGUIConnector Connector;
			/// <summary>
			/// Every creation answer received while the scene lives, in order; the tests wait on
			/// its count.
			/// </summary>
			public readonly List<CharacterCreationResult> Results = new List<CharacterCreationResult>();
			/// <summary>
			/// Kept so that Dispose removes the same delegate it added.
			/// </summary>
			private readonly ReceivedCreateCharacterEvent onResult;

			public CreationScene(GameWorld world)
			{
				this.world = world;
				gui = new GameObject("GUI");
				Screen = gui.AddComponent<PlayerCreationNGUI>();
				Screen.ButtonCreate = Widget<UIButton>("Button_Create");
				Screen.InputName = Widget<UIInput>("Input_Name");
				Screen.InputName.label = Widget<UILabel>("Label_Name");
				Screen.CharacterOptions = new PlayerCreationNGUI.CharacterOptionElements
				{
					ButtonGenderLeft = Widget<UIButton>("Button_Gender_Left"), ButtonGenderRight = Widget<UIButton>("Button_Gender_Right"), LabelGender = Widget<UILabel>("Label_Gender"),
					ButtonHairLeft = Widget<UIButton>("Button_Hair_Left"), ButtonHairRight = Widget<UIButton>("Button_Hair_Right"), LabelHair = Widget<UILabel>("Label_Hair"),
					ButtonFaceLeft = Widget<UIButton>("Button_Face_Left"), ButtonFaceRight = Widget<UIButton>("Button_Face_Right"), LabelFace = Widget<UILabel>("Label_Face"),
					ButtonTopLeft = Widget<UIButton>("Button_Top_Left"), ButtonTopRight = Widget<UIButton>("Button_Top_Right"), LabelTop = Widget<UILabel>("Label_Top"),
					ButtonPantsLeft = Widget<UIButton>("Button_Pants_Left"), ButtonPantsRight = Widget<UIButton>("Button_Pants_Right"), LabelPants = Widget<UILabel>("Label_Pants"),
				};
				Screen.ConfirmationWindow = new PlayerCreationNGUI.ConfirmationWindowElements
				{
					RootConfirmationWindow = Widget<Transform>("ConfirmationWindow").gameObject,
					ButtonConfirm = Widget<UIButton>("Button_Confirm"),
					ButtonCancel = Widget<UIButton>("Button_Cancel"),
				};

				elements = new GameObject("PlayerCreationElements");
				Connector = elements.AddComponent<PlayerCreationGUIConnector>();
				Connector.PlayerPosition = new GameObject("PlayerPosition");
				Connector.PlayerPosition.transform.parent = elements.transform;
				// Starters takes item and appearance ids in pairs: Starters(1201, 1301) is one
				// starter, item 1201 worn as appearance 1301.
				Connector.MaleCreateItems = new PlayerCreationGUIConnector.CreateCharacterItems
				{
					Hair = Starters(101, 101, 102, 102), Face = Starters(301, 301, 302, 302), Top = Starters(1101, 1101), Pants = Starters(1201, 1301),
				};
				// These lists supply the creation test's expected values: hair 201, face 402, top
				// 1101, and pants 1201 with appearance 1401.
				Connector.FemaleCreateItems = new PlayerCreationGUIConnector.CreateCharacterItems
				{
					Hair = Starters(201, 201, 202, 202), Face = Starters(401, 401, 402, 402), Top = Starters(1101, 1201), Pants = Starters(1201, 1401),
				};

				onResult = result => Results.Add(result);
				// Subscribed before anything is sent, so no answer is missed.
				DuelingBladesInjector.ICharacterCreationCallbacks.OnCreateCharacterResponse += onResult;

				LoadCharacterElementTaskFactory factory = DuelingBladesInjector.LoadCharacterElementTaskFactory;
				DuelingBladesInjector.ILoadingTaskUtil.ExecuteLoadingTasks(new ILoadingTask[]
				{
					new EnableCharCreationGuiTask(), factory.CreateFemaleCharacterCreationTask(), factory.CreateMaleCharacterCreationTask(),
				});
				// Controller is null until the connector sets its field; blockGUI false means the
				// previews are built and the screen takes clicks.
				world.RunUntil(() => !DuelingBladesInjector.ILoadingTaskUtil.InProgress() && Controller != null && !Controller.blockGUI);
				Assert.Equal(CalvoTra.DuelingBlades.GUIUtility.GUIType.CharacterCreation, DuelingBladesInjector.GUIStateService.ActiveGUI);
			}

			/// <summary>
			/// The screen's data controller (gender, chosen items, whether the GUI is blocked).
			/// </summary>
			public PlayerDataController Controller
			{
				get
				{
					// Read by reflection from the connector's private field, under that field's
					// own name.
					return (PlayerDataController) typeof(PlayerCreationGUIConnector)
						.GetField("playerDataContoller", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Connector);
				}
			}

			private T Widget<T>(string name) where T : Component
			{
				GameObject widget = new GameObject(name);
				widget.transform.parent = gui.transform;
				return typeof(T) == typeof(Transform) ? widget.GetComponent<T>() : widget.AddComponent<T>();
			}

			private static PlayerCreationGUIConnector.StarterItemInfo[] Starters(params int[] itemAndAppearanceIds)
			{
				List<PlayerCreationGUIConnector.StarterItemInfo> starters = new List<PlayerCreationGUIConnector.StarterItemInfo>();
				// Steps over the ids two at a time; six ids give three starters.
				for (int i = 0; i < itemAndAppearanceIds.Length; i += 2)
				{
					starters.Add(new PlayerCreationGUIConnector.StarterItemInfo { ItemId = itemAndAppearanceIds[i], AppearanceId = itemAndAppearanceIds[i + 1] });
				}
				return starters.ToArray();
			}

			/// <summary>
			/// A click on the button, then frames until the preview is updated and the GUI takes
			/// clicks again.
			/// </summary>
			public void Click(UIButton button)
			{
				button.SendMessage("OnClick");
				// An arrow click blocks the GUI while the preview changes, so waiting lets the
				// next click and the asserts see the new choice.
				world.RunUntil(() => !Controller.blockGUI);
			}

			/// <summary>
			/// Types the name, presses Create and confirms.
			/// </summary>
			public void Create(string name)
			{
				// Set directly on the input, without key events.
				Screen.InputName.text = name;
				Screen.ButtonCreate.SendMessage("OnClick");
				// The confirmation window opens for any name; the name rule is checked after
				// Confirm, as the two-letter case shows.
				Assert.True(Screen.ConfirmationWindow.RootConfirmationWindow.active);
				Screen.ConfirmationWindow.ButtonConfirm.SendMessage("OnClick");
			}


			public void Dispose()
			{
				// Unsubscribed first, so that answers arriving after the scene is gone don't reach
				// Results.
				DuelingBladesInjector.ICharacterCreationCallbacks.OnCreateCharacterResponse -= onResult;
				if (DuelingBladesInjector.PopupService.IsDisplayingPopup())
				{
					DuelingBladesInjector.PopupService.CloseDisplayedPopup();
				}
				foreach (string preview in new[] { "displayedMaleCharacter", "displayedFemaleCharacter" })
				{
					GameObject character = (GameObject) typeof(PlayerCreationGUIConnector).GetField(preview, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Connector);
					// A preview that became the player's creature is kept, since destroying it
					// would take the active player's object with it.
					if (character != null && (Player == null || character != Player.CreatureGameObject))
					{
						Object.Destroy(character);
					}
				}
				Object.Destroy(gui);
				Object.Destroy(elements);
				// The main menu is enabled as at startup, so the next test finds the usual GUI.
				GameObject.Find("GUIManager").GetComponent<GUIManager>().EnableGUI<MainMenuGUIConnector>();
				// The previews' animations replaced the player's (the screen's LoadAnimations
				// unloads every group): the player's common animations come back, as after the start.
				AnimationLoader animationLoader = DuelingBladesInjector.AnimationLoader;
				animationLoader.UnloadAnimations();
				DuelingBladesInjector.ILoadingTaskUtil.ExecuteLoadingTasks(new ILoadingTask[] { new LoadCommonAnimations(animationLoader, Player) });
				// Unity destroys objects at the end of a frame, so frames run until the elements
				// object is gone and the animations have loaded.
				world.RunUntil(() => GameObject.Find("PlayerCreationElements") == null && !DuelingBladesInjector.ILoadingTaskUtil.InProgress());
			}
		}

		/// <summary>
		/// The account's public fields as they were, collections copied, so that a character created
		/// meanwhile (which clears the account's lists) can be undone.
		/// </summary>
		private sealed class AccountSnapshot
		{
			private readonly Account account;
			/// <summary>
			/// Each public field's value at snapshot time, keyed by its FieldInfo.
			/// </summary>
			private readonly Dictionary<FieldInfo, object> values = new Dictionary<FieldInfo, object>();

			public AccountSnapshot(Account account)
			{
				this.account = account;
				lock (account)
				{
					// Only public instance fields are captured; properties and private state are
					// not.
					foreach (FieldInfo field in typeof(Account).GetFields(BindingFlags.Public | BindingFlags.Instance))
					{
						object value = field.GetValue(account);
						values[field] = value;
						if (value is System.Collections.ICollection)
						{
							// The account gets a fresh copy built by the collection's constructor
							// from the old one, and the snapshot keeps the original. The test's
							// changes hit the copy, and Restore puts the untouched original back.
							field.SetValue(account, System.Activator.CreateInstance(field.FieldType, value));
						}
					}
				}
			}

			public void Restore()
			{
				lock (account)
				{
					foreach (KeyValuePair<FieldInfo, object> value in values)
					{
						// Writes back every captured field, including those the test never
						// changed.
						value.Key.SetValue(account, value.Value);
					}
				}
			}
		}
	}
}
