using System.Linq;
using System.Reflection;
using CalvoTra.DuelingBlades.BattleRoom.PacketData;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Npc;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Animation;
using CalvoTra.DuelingBlades.Player.Control;
using CalvoTra.DuelingBlades.Player.Settings;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Popup_Window.Options;
using CalvoTra.DuelingBlades.Skills.PacketData;
using CalvoTra.DuelingBlades.Tutorial;
using CalvoTra.DuelingBlades.Tutorial.Combat.Actions;
using CalvoTra.DuelingBlades.Tutorial.Dialog;
using CalvoTra.DuelingBlades.Tutorial.MiscInfo;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The combat tutorial's lesson rule (NGUICombatTutorialManager as the TutorialRequestHandler's
	/// validator) and the misc-info tutorial on a level load, in the started game.
	/// </summary>
	[Collection("World")]
	public class TutorialTests
	{
		private readonly GameWorld world;

		public TutorialTests(GameWorld world)
		{
			this.world = world;
		}

		// ---- The combat tutorial's lesson rule ----

		/// <summary>
		/// The combat tutorial as LoadTutorialTask's prefab would hold it (the prefab isn't written):
		/// the manager, a click-move step onto a 1x1 box at (3, 0, 4), a click-attack step for
		/// directions 45..135 and a last attack step that stays active, queued as its Setup methods
		/// queue them; the request handler is the one the factory makes for it.
		/// </summary>
		private sealed class CombatLesson : System.IDisposable
		{
			public readonly NGUICombatTutorialManager Manager;
			public readonly TutorialRequestHandler Handler;
			private readonly GameObject target;
			private readonly GameObject dialog;
			private readonly GameObject camera;

			public CombatLesson()
			{
				Manager = new GameObject("CombatTutorial").AddComponent<NGUICombatTutorialManager>();
				camera = new GameObject("Camera");
				dialog = new GameObject("LessonDialog");
				target = new GameObject("MoveTarget");
				target.transform.position = new Vector3(3, 0, 4);
				target.AddComponent<BoxCollider>();
				Handler = DuelingBladesInjector.IRequestHandlerFactory.createTutorialRequestHandler(Manager);

				Camera nguiCamera = camera.AddComponent<Camera>();
				Queue(new ClickMoveActionEntity(new ClickMoveTemplate { TutorialStateName = "Move", collideGameObject = target, DialogPrefab = dialog }, nguiCamera));
				Queue(new ClickAttackActionEntity(new ClickAttackTemplate { TutorialStateName = "Attack", MinAngle = 45, MaxAngle = 135, DialogPrefab = dialog }, nguiCamera));
				Queue(new ClickAttackActionEntity(new ClickAttackTemplate { TutorialStateName = "Last", MinAngle = 0, MaxAngle = 0, DialogPrefab = dialog }, nguiCamera));
			}

			private void Queue(TutorialState state)
			{
				typeof(NGUICombatTutorialManager).GetMethod("RegisterTutorialState", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Manager, new object[] { state });
			}

			public string ActiveStep
			{
				get
				{
					TutorialState state = (TutorialState) typeof(NGUICombatTutorialManager).GetField("activeTutorialState", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Manager);
					return state == null ? null : state.StateName;
				}
			}

			public void Dispose()
			{
				foreach (GameObject clone in Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Select(t => t.gameObject).Where(go => go.name == "LessonDialog(Clone)").ToList())
				{
					Object.Destroy(clone);
				}
				Object.Destroy(Manager.gameObject);
				Object.Destroy(target);
				Object.Destroy(dialog);
				Object.Destroy(camera);
			}
		}

		[Fact]
		public void WithNoActiveLessonStepNoMoveOrDirectionIsAccepted()
		{
			using (CombatLesson lesson = new CombatLesson())
			{
				Assert.False(lesson.Handler.RequestMove(new Vector2(3, 4)));
				Assert.False(lesson.Handler.RequestAttack(90));
				Assert.False(lesson.Handler.RequestSkill(7, 90));
				Assert.Empty(lesson.Handler.Requests);
				Assert.Null(lesson.ActiveStep);
			}
		}

		[Fact]
		public void TheActiveLessonStepAcceptsOnlyItsOwnMoveOrDirectionAndThenAdvances()
		{
			using (CombatLesson lesson = new CombatLesson())
			{
				lesson.Manager.OnDialogCompletedTutorial();
				world.RunUntil(() => lesson.ActiveStep == "Move");

				// A move step: a point off the target and any direction are refused.
				Assert.False(lesson.Handler.RequestMove(new Vector2(0, 0)));
				Assert.False(lesson.Handler.RequestMove(new Vector2(3.6f, 4)));
				Assert.False(lesson.Handler.RequestAttack(90));
				Assert.Empty(lesson.Handler.Requests);
				Assert.Equal("Move", lesson.ActiveStep);

				Assert.True(lesson.Handler.RequestMove(new Vector2(3.5f, 3.5f)));
				Assert.Equal(new Vector2(3.5f, 3.5f), Assert.IsType<MoveActionRequest>(Assert.Single(lesson.Handler.Requests)).MoveInfo.NewPosition);
				world.RunUntil(() => lesson.ActiveStep == "Attack");

				// An attack step: a move, even onto the old target, and directions outside 45..135
				// are refused; the bound is kept.
				Assert.False(lesson.Handler.RequestMove(new Vector2(3, 4)));
				Assert.False(lesson.Handler.RequestAttack(44));
				Assert.False(lesson.Handler.RequestAttack(136));
				Assert.Single(lesson.Handler.Requests);
				Assert.True(lesson.Handler.RequestAttack(135));
				SkillActionRequest attack = Assert.IsType<SkillActionRequest>(lesson.Handler.Requests[1]);
				Assert.Equal(TutorialRequestHandler.ATTACK_SKILL_ID, attack.SkillId);
				Assert.Equal(135, attack.Direction);
				world.RunUntil(() => lesson.ActiveStep == "Last");
				Assert.False(lesson.Handler.SendRequestsToServer());
			}
		}

		// ---- The misc-info tutorial on a level load ----

		private static GamePlayer Player
		{
			get { return DuelingBladesInjector.CharactersDataContainer.ActivePlayer; }
		}

		/// <summary>
		/// The server's SM_CLASS_PROGRESSION_INFO with the given class upgrades; the player then owns
		/// those classes.
		/// </summary>
		private void SendClasses(System.Collections.Generic.Dictionary<PlayerClass, byte> progression)
		{
			Account account = world.Server.Account;
			lock (account)
			{
				account.ClassProgression.Clear();
				foreach (System.Collections.Generic.KeyValuePair<PlayerClass, byte> upgrade in progression)
				{
					account.ClassProgression[upgrade.Key] = upgrade.Value;
				}
				Handlers.SendClassProgressionInfo(world.Server.Sessions.Last());
			}
			world.RunUntil(() => progression.Keys.Where(c => c != PlayerClass.NOVICE).All(Player.PlayerCommonData.OwnedClasses.Contains)
				&& Player.PlayerCommonData.OwnedClasses.All(c => c == PlayerClass.NOVICE || progression.ContainsKey(c)));
		}

		private static DialogGroup Hint(MiscInfoTutorialState state, string text)
		{
			return new DialogGroup { TutorialStateName = state.ToString(), Dialogs = new[] { new DialogTemplate { DialogText = text, ArrowEntities = new ArrowEntity[0] } } };
		}


		[Fact]
		public void OnAMainMenuLoadTheClassChangeHintShowsOnlyWhenThePlayerOwnsASecondClass()
		{
			SettingsService settings = DuelingBladesInjector.SettingsService;
			PopupService popups = DuelingBladesInjector.PopupService;
			MiscInfoTutorialState seenBefore = (MiscInfoTutorialState) settings.getSetting(typeof(MiscInfoTutorialState), Setting.SECOND_CLASS_EQUIP_TUTORIAL);
			MiscInfoTutorialState selectBefore = (MiscInfoTutorialState) settings.getSetting(typeof(MiscInfoTutorialState), Setting.SELECT_CLASS_TUTORIAL);
			string levelBefore = Application.loadedLevelName;
			GameObject tutorialObject = new GameObject("MiscInfoTutorial");
			tutorialObject.AddComponent<DialogDataContainer>().DialogGroups = new[]
			{
				Hint(MiscInfoTutorialState.INN_NEW_CLASS_TUTORIAL, "Equip your new class at the inn."),
				Hint(MiscInfoTutorialState.CHANGE_CLASS_TUTORIAL, "Tap a class icon to change class.")
			};
			tutorialObject.AddComponent<MiscInfoTutorial>();
			float addedAt = Time.time;
			world.RunUntil(() => Time.time > addedAt);
			System.Collections.Generic.Dictionary<PlayerClass, byte> classesBefore;
			lock (world.Server.Account)
			{
				classesBefore = new System.Collections.Generic.Dictionary<PlayerClass, byte>(world.Server.Account.ClassProgression);
			}
			System.Collections.Generic.Dictionary<PlayerClass, byte> noviceOnly = classesBefore.Where(c => c.Key == PlayerClass.NOVICE)
				.ToDictionary(c => c.Key, c => c.Value);
			try
			{
				for (int i = 0; i < 10 && popups.IsDisplayingPopup(); i++)
				{
					popups.CloseDisplayedPopup();
				}
				settings.UpdateSetting(Setting.SELECT_CLASS_TUTORIAL, (byte) MiscInfoTutorialState.CHANGE_CLASS_TUTORIAL);
				// The start never loads a level (the name is the start scene's), and
				// Application.LoadLevel would destroy the started world's scene objects: the main
				// menu's load is told to the tutorial as the engine tells it, with the level name the
				// load sets.
				Application.loadedLevelName = "MainMenu";

				// One class: the level load shows nothing.
				SendClasses(noviceOnly);
				Assert.Single(Player.PlayerCommonData.OwnedClasses);
				tutorialObject.SendMessage("OnLevelWasLoaded", 0);
				float loadedAt = Time.time;
				world.RunUntil(() => Time.time > loadedAt + 0.1f);
				Assert.False(popups.IsDisplayingPopup());
				Assert.False(DuelingBladesInjector.GUIStateService.IsTutorialActive);

				// A second class from the server: the class-change hint shows.
				SendClasses(new System.Collections.Generic.Dictionary<PlayerClass, byte>(noviceOnly) { { PlayerClass.WARRIOR, 1 } });
				Assert.Equal(2, Player.PlayerCommonData.OwnedClasses.Count);
				tutorialObject.SendMessage("OnLevelWasLoaded", 0);
				world.RunUntil(() => popups.IsDisplayingPopup());
				Assert.Equal("Tap a class icon to change class.", string.Join("|", GameWorld.PopupMessages()));
				Assert.True(DuelingBladesInjector.GUIStateService.IsTutorialActive);

				// The hint's button ends it; it is recorded as shown, here and on the server, and the
				// next main menu load shows nothing.
				PopupWindowUnityGUI gui = GameObject.Find("_GameContainerGUI").GetComponent<PopupWindowUnityGUI>();
				((System.Collections.Generic.Dictionary<ButtonOptionType, ButtonOption>) typeof(PopupWindowUnityGUI)
					.GetField("popupButtonHandlers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gui))[ButtonOptionType.NEXT_DIALOG].HandleEvent();
				world.RunUntil(() => !DuelingBladesInjector.GUIStateService.IsTutorialActive);
				Assert.False(popups.IsDisplayingPopup());
				Assert.Equal(MiscInfoTutorialState.CHANGE_CLASS_TUTORIAL_COMPLETE, (MiscInfoTutorialState) settings.getSetting(typeof(MiscInfoTutorialState), Setting.SELECT_CLASS_TUTORIAL));
				world.RunUntil(() =>
				{
					lock (world.Server.Account)
					{
						byte stored;
						return world.Server.Account.Settings.TryGetValue(Setting.SELECT_CLASS_TUTORIAL, out stored) && stored == (byte) MiscInfoTutorialState.CHANGE_CLASS_TUTORIAL_COMPLETE;
					}
				});
				tutorialObject.SendMessage("OnLevelWasLoaded", 0);
				loadedAt = Time.time;
				world.RunUntil(() => Time.time > loadedAt + 0.1f);
				Assert.False(popups.IsDisplayingPopup());
				Assert.False(DuelingBladesInjector.GUIStateService.IsTutorialActive);
			}
			finally
			{
				Application.loadedLevelName = levelBefore;
				Object.Destroy(tutorialObject);
				popups.CloseDisplayedPopup();
				settings.UpdateSetting(Setting.SECOND_CLASS_EQUIP_TUTORIAL, (byte) seenBefore);
				settings.UpdateSetting(Setting.SELECT_CLASS_TUTORIAL, (byte) selectBefore);
				SendClasses(classesBefore);
			}
			world.RunUntil(() => !DuelingBladesInjector.GUIStateService.IsTutorialActive);
		}

		/// <summary>
		/// The combat tutorial's start loads its fighters' battle animations (AnimationLoadingTask)
		/// before its level: its enemy, NPC 1001, is a warrior like the player it builds.
		/// </summary>
		[Fact]
		public void TheCombatTutorialsWarriorLoadsItsBattleAnimations()
		{
			AnimationLoaderImpl loader = new AnimationLoaderImpl
			{
				animationTemplateData = DuelingBladesInjector.AnimationTemplateData, popupService = DuelingBladesInjector.PopupService,
				charactersDataContainer = DuelingBladesInjector.CharactersDataContainer,
			};
			GameNpc enemy = new GameNpc(DuelingBladesInjector.NpcData.GetNpcTemplate(1001));
			enemy.CreatureGameObject = new GameObject(enemy.Name, typeof(Animation));
			AnimationLoadingTask task = new AnimationLoadingTask(loader, enemy);
			try
			{
				task.Run();
				world.RunUntil(() => task.Progress == 1f);
			}
			finally
			{
				Object.Destroy(enemy.CreatureGameObject);
			}
		}
	}
}
