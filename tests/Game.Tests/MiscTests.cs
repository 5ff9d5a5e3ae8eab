/*
 * Runs xUnit tests against the shared GameWorld fixture: each test reaches the running game
 * through DuelingBladesInjector services, sends messages from the server side through Handlers,
 * and advances frames with world.RunUntil until an observable condition holds. The scene objects a
 * test needs (notification bar, settings, login screen, tutorial, weapon) are built by hand in
 * place of the scenes that would hold them. Many tests change global state such as PlayerPrefs,
 * QualitySettings, the asset cache, GameConfig or the asset bundle path, and some undo it in
 * finally blocks so later tests in the "World" collection start from a known state.
 */
using System.Collections.Generic;
using System.Linq;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.MainMenu;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Notifications;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Popup_Window.Options.Sliders;
using CalvoTra.DuelingBlades.Popup_Window.Options.ToggleButtons;
using CalvoTra.DuelingBlades.Player.Settings;
using CalvoTra.DuelingBlades.Shutdown;
using CalvoTra.DuelingBlades.StartupPage;
using CalvoTra.DuelingBlades.Tutorial.MainMenu;
using CalvoTra.UnityCommons.Util;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Notifications and shutdown, tutorials, options, the asset update, the building menu and the
	/// weapon element, as the started game runs them against the stand-in server (and its asset
	/// server).
	/// </summary>
	[Collection("World")]
	public class MiscTests
	{
		/// <summary>
		/// Shared fixture for the "World" collection, handed in by xUnit through the constructor.
		/// </summary>
		private readonly GameWorld world;

		public MiscTests(GameWorld world)
		{
			this.world = world;
		}

		/// <summary>
		/// Drops what other tests left queued, so the next message is the one the test sends.
		/// </summary>
		private static void DrainNotifications()
		{
			// Each call dequeues one message, so the empty loop ends at the first null, when the
			// queue is empty.
			while (DuelingBladesInjector.NotificationService.GetNextNotification() != null)
			{
			}
		}

		[Fact]
		public void AServerNotificationIsShownOnTheBarAndTheShutdownStateIsKept()
		{
			NotificationService service = DuelingBladesInjector.NotificationService;
			// Draining first means the bar's first message is the one Notify sends below.
			DrainNotifications();
			// The bar needs a PlayMakerFSM next to it; the assert on LastEvent checks that it
			// fired SHOW.
			GameObject barObject = new GameObject("NotificationBar");
			PlayMakerFSM fsm = barObject.AddComponent<PlayMakerFSM>();
			NotificationBar bar = barObject.AddComponent<NotificationBar>();
			bar.lblMessage = barObject.AddComponent<UILabel>();
			try
			{
				// Template id 1 with arguments "Ann" and "5" gives "Ann sent you 5 AP!", the text
				// the wait looks for.
				Handlers.Notify(world.Server, 1, "Ann", "5");
				world.RunUntil(() => bar.lblMessage.text == "Ann sent you 5 AP!");
				Assert.Equal("SHOW", fsm.Fsm.LastEvent.Name);
			}
			finally
			{
				// The bar is destroyed before the shutdown checks, so the rest of the test reads
				// the service's queue directly.
				Object.Destroy(barObject);
			}

			string message = null;
			Handlers.SetShutdownState(world.Server, true);
			// The value is kept in message from inside the lambda because each GetNextNotification
			// call dequeues, so it can't be read a second time for the assert.
			world.RunUntil(() => (message = service.GetNextNotification()) != null);
			Assert.Equal("The server will restart soon.", message);
			// The static shutdown flag follows the server's message: true here, false after the
			// abort below.
			Assert.True(ServerShutdownState.IsInShutdown);

			Handlers.SetShutdownState(world.Server, false);
			world.RunUntil(() => (message = service.GetNextNotification()) != null);
			Assert.Equal("The server restart was aborted.", message);
			Assert.False(ServerShutdownState.IsInShutdown);
		}

		/// <summary>
		/// A template with the given message and expiry under id 1.
		/// </summary>
		private class OneTemplate : NotificationData
		{
			public OneTemplate(string message, float expirationTime)
			{
				// Only key 1 exists, so any request for another id finds no template.
				NotificationTemplates = new Dictionary<int, NotificationTemplate> { { 1, new NotificationTemplate(1, message, expirationTime) } };
			}

			public Dictionary<int, NotificationTemplate> NotificationTemplates { get; private set; }
		}

		[Fact]
		public void NotificationsFillTheirPlaceholdersAndExpireUnshown()
		{
			// The request gives two arguments, so {{0}} and {{1}} are filled and {{2}} stays
			// literal: "Ann beat Bob ({{2}})". Messages here expire after 0.2 seconds.
			NotificationService service = new NotificationService { notificationData = new OneTemplate("{{0}} beat {{1}} ({{2}})", 0.2f) };
			service.FireNotification(new NotificationRequest(1, "Ann", "Bob"));
			Assert.Equal("Ann beat Bob ({{2}})", service.GetNextNotification());
			// The queue held only the one message.
			Assert.Null(service.GetNextNotification());

			service.FireNotification(new NotificationRequest(1, "Old", "One"));
			float firedAt = Time.time;
			// Waiting past the 0.2 second expiry drops "Old" unread, so the next read returns
			// "New" instead.
			world.RunUntil(() => Time.time > firedAt + 0.2f);
			service.FireNotification(new NotificationRequest(1, "New", "One"));
			Assert.Equal("New beat One ({{2}})", service.GetNextNotification());

			// An expiry of 0 means the message never expires: it is still returned after 0.4
			// seconds.
			NotificationService never = new NotificationService { notificationData = new OneTemplate("kept", 0) };
			never.FireNotification(new NotificationRequest(1));
			world.RunUntil(() => Time.time > firedAt + 0.4f);
			Assert.Equal("kept", never.GetNextNotification());
		}

		[Fact]
		public void ANotificationWithoutATemplateIsDroppedAndThePumpGoesOn()
		{
			NotificationService service = DuelingBladesInjector.NotificationService;
			DrainNotifications();
			string message = null;
			// Id 99 has no template; the message sent after it with id 1 must still come through.
			Handlers.Notify(world.Server, 99, "x");
			Handlers.Notify(world.Server, 1, "Bob", "2");
			world.RunUntil(() => (message = service.GetNextNotification()) != null);
			Assert.Equal("Bob sent you 2 AP!", message);
		}

		/// <summary>
		/// Runs a Settings component's Start, as the scene holding it would on load.
		/// </summary>
		private Settings StartSettings()
		{
			Settings settings = new GameObject("Settings").AddComponent<Settings>();
			// Start ends with the component disabled, so a disabled component means Start has run.
			world.RunUntil(() => !settings.enabled);
			return settings;
		}

		[Fact]
		public void TheOptionsPopupAppliesTheVolumesAndQualityKeptInPlayerPrefs()
		{
			PopupWindow popups = DuelingBladesInjector.PopupWindow;
			AudioSource music = GameObject.Find("_GameContainer").GetComponent<AudioSource>();
			// Prefs are written before Start, which reads them; LOW becomes QualityLevel.Fastest.
			PlayerPrefs.SetFloat("Music Volume", 0.3f);
			PlayerPrefs.SetFloat(SFXVolumeOption.SFX_VOLUME_PLAYER_PREFS_KEY, 0.2f);
			PlayerPrefs.SetInt(GraphicsPlayerPrefsOption.GRAPHICS_QUALITY_INT_ID_PLAYER_PREFS_KEY, (int) GraphicsQualityId.LOW);
			Settings settings = StartSettings();
			try
			{
				Assert.Equal(QualityLevel.Fastest, QualitySettings.currentLevel);
				// Waits until no popup is showing, so the click opens the options popup.
				world.RunUntil(() => !popups.IsDisplayingPopup());
				settings.SendMessage("OnSettingsButtonClicked");
				// Opening the popup applies the saved music volume to the game container's
				// AudioSource, so 0.3 is matched exactly.
				world.RunUntil(() => music.volume == 0.3f);
				// The saved SFX volume goes into the PlayMaker global float rather than an
				// AudioSource.
				Assert.Equal(0.2f, PlayMakerGlobals.Instance.Variables.GetFsmFloat(SFXVolumeOption.EFFECTS_VOLUME_GLOBAL_VAR_NAME).Value);
				Assert.Equal(0.3f, PlayerPrefs.GetFloat("Music Volume"));
			}
			finally
			{
				// Closes the popup and removes the settings object even when an assert fails.
				popups.Disable_Popup();
				Object.Destroy(settings.gameObject);
			}
		}

		[Fact]
		public void OptionsAreKeptInPlayerPrefsForTheNextStart()
		{
			AudioSource music = GameObject.Find("_GameContainer").GetComponent<AudioSource>();
			// With both keys deleted, the options fall back to their defaults, 0.5 for music.
			PlayerPrefs.DeleteKey("Music Volume");
			PlayerPrefs.DeleteKey(SFXVolumeOption.SFX_VOLUME_PLAYER_PREFS_KEY);
			MusicVolumeOption musicOption = new MusicVolumeOption();
			Assert.Equal(0.5f, musicOption.Get_DafualtValue());
			// The options popup's first draw applies its sliders' shipped values where none is saved.
			PopupWindowTemplateDataImpl shipped = new PopupWindowTemplateDataImpl(new XMLParser());
			shipped.LoadXMLData();
			PopupWindowTemplate options = shipped.PopupWindowTemplates[(int) Popup.OPTIONS_SETTINGS];
			// Slider (0,0) is music and (0,1) is SFX; their shipped values equal the options'
			// defaults.
			Assert.Equal(musicOption.Get_DafualtValue(), options.Get_PopupSliderTemplate(0, 0).value);
			Assert.Equal(new SFXVolumeOption().Get_DafualtValue(), options.Get_PopupSliderTemplate(0, 1).value);
			// HandleEvent saves 0.7, which Get_DafualtValue then reports and Initialize applies to
			// the AudioSource zeroed just before.
			musicOption.HandleEvent(0.7f);
			Assert.Equal(0.7f, musicOption.Get_DafualtValue());
			music.volume = 0f;
			DuelingBladesInjector.MusicPlayerContainer.Initialize();
			Assert.Equal(0.7f, music.volume);

			// Both quality options share one prefs option starting at HIGH; choosing medium sets
			// it to MEDIUM and leaves low inactive.
			GraphicsPlayerPrefsOption shared = new GraphicsPlayerPrefsOption((int) GraphicsQualityId.HIGH);
			GraphicsLowOption low = new GraphicsLowOption(shared);
			new GraphicsMediumOption(shared).HandleEvent(0);
			Assert.False(low.Active);
			Assert.Equal((int) GraphicsQualityId.MEDIUM, low.Get_DefaultValue_Int());
			// Starting a fresh Settings applies the saved MEDIUM, which turns Fantastic into
			// QualityLevel.Good.
			QualitySettings.currentLevel = QualityLevel.Fantastic;
			Object.Destroy(StartSettings().gameObject);
			Assert.Equal(QualityLevel.Good, QualitySettings.currentLevel);
		}

		/// <summary>
		/// Takes an update task's notices in the starter's place and runs its threaded part as a
		/// coroutine.
		/// </summary>
		private class UpdateHandler : MobileGameUpdateHandler
		{
			/// <summary>
			/// Set by OnSuccessfulUpdate; the tests wait on it.
			/// </summary>
			public bool Updated;

			public void SetStatusMessage(string statusMessage)
			{
			}

			public void OnError(string error)
			{
				// Any reported error fails the test at once.
				Assert.Fail(error);
			}

			public void OnSuccessfulUpdate()
			{
				Updated = true;
			}

			public void StartThreadedTask(ThreadedTask threadedFunction)
			{
				// The threaded function is run as a coroutine on the GameContainer, so it advances
				// as world frames run.
				GameObject.Find("_GameContainer").GetComponent<GameContainer>().StartCoroutine(threadedFunction());
			}
		}

		[Fact]
		public void AStaleBundleIsDownloadedAgainAndTheFullPatchIsExtractedIntoTheCache()
		{
			// Cached bundle files are named with a version suffix, as in male_idle_animation_1.
			string cache = CacheUtil.GetCacheDataPath() + "assetbundles/animations/";
			System.IO.File.Delete(cache + "male_idle_animation_1.assetbundle");
			// A version 0 file, with version 1 gone, marks male_idle_animation as stale.
			System.IO.File.WriteAllText(cache + "male_idle_animation_0.assetbundle", "AnimationsHolder stale");
			List<AssetBundleInfo> needed = GameAssetUpdaterUtil.GetBundlesNeedingUpdates();
			// Distinct: a config test initialises GameConfig again, which lists its bundles twice.
			Assert.Equal(new[] { "male_idle_animation" }, needed.Select(bundle => bundle.Name).Distinct());
			// Listing the bundles that need updates also deletes the stale file.
			Assert.False(System.IO.File.Exists(cache + "male_idle_animation_0.assetbundle"));
			UpdateHandler handler = new UpdateHandler();
			DuelingBladesInjector.ILoadingTaskUtil.ExecuteLoadingTasks(new GameAssetsUpdateTask(needed, handler));
			world.RunUntil(() => handler.Updated);
			// The downloaded version 1 file holds the server's content for the idle animation.
			Assert.Equal("AnimationsHolder idle", System.IO.File.ReadAllText(cache + "male_idle_animation_1.assetbundle"));

			// No bundle cached: the full patch's zip is extracted into the cache.
			System.IO.Directory.Delete(CacheUtil.GetCacheDataPath() + "assetbundles", true);
			Assert.Equal(GameConfig.GetAssetBundleInfos().Count, GameAssetUpdaterUtil.GetBundlesNeedingUpdates().Count);
			handler = new UpdateHandler();
			DuelingBladesInjector.ILoadingTaskUtil.ExecuteLoadingTasks(new FullGameAssetsUpdateTask(handler));
			world.RunUntil(() => handler.Updated);
			// After the full patch is extracted, no bundle needs updating.
			Assert.Empty(GameAssetUpdaterUtil.GetBundlesNeedingUpdates());
			Assert.Equal("AnimationsHolder run", System.IO.File.ReadAllText(cache + "male_run_animation_1.assetbundle"));
		}

		private static GameObject Child(string name, GameObject parent, params System.Type[] components)
		{
			// Creates the object with the given components and places it under parent.
			GameObject child = new GameObject(name, components);
			child.transform.parent = parent.transform;
			return child;
		}

		/// <summary>
		/// The mobile start's login screen, built as the example builds it, with its MobileGameStarter
		/// disabled so that its Start (the config download) doesn't run in the started game; the
		/// listeners that Start registers first are registered by message.
		/// </summary>
		[Fact]
		public void AFailedFacebookLoginOnTheMobileStartShowsTheLoginOptionsAgain()
		{
			GameObject screen = new GameObject("StartUpGameMobile");
			GameObject panel = Child("BottomPanel", screen);
			MobileGameStarterNGUI gui = screen.AddComponent<MobileGameStarterNGUI>();
			gui.PlayButtons = new MobileGameStarterNGUI.PlayButtonInfo
			{
				BottomPanel = panel,
				FacebookButton = Child("FacebookButton", panel, typeof(UIButton)),
				GameCenterButton = Child("GameCenterButton", panel, typeof(UIButton)),
				AndroidPlayButton = Child("AndroidPlayButton", panel, typeof(UIButton)),
			};
			gui.VersionText = Child("VersionText", screen).AddComponent<UILabel>();
			gui.MessageText = Child("MessageText", screen).AddComponent<UILabel>();
			MobileGameStarter starter = new GameObject("MobileGameStarter").AddComponent<MobileGameStarter>();
			// Disabled so Start never runs; its listener registration is sent by name below.
			starter.enabled = false;
			starter.GameStarterGUI = gui;
			try
			{
				starter.SendMessage("RegisterEventListeners");
				// One frame passes before the click.
				Engine.Step();
				// The stand-in Facebook plug-in answers the login with OnFacebookLoginError.
				gui.PlayButtons.FacebookButton.SendMessage("OnClick");
				// The click hides the login buttons at once; the login error brings them back.
				Assert.False(panel.activeInHierarchy);
				world.RunUntil(() => panel.activeInHierarchy);
				Assert.Equal("Failed to connect to facebook, Please try again!", gui.MessageText.text);
			}
			finally
			{
				Object.Destroy(starter.gameObject);
				Object.Destroy(screen);
				// One more frame lets the destroys take effect before the next test.
				Engine.Step();
			}
		}

		/// <summary>
		/// Shows what a weapon element has loaded.
		/// </summary>
		private class LoadedWeapon : WeaponElement
		{
			public LoadedWeapon(string name, string bundleName) : base(name, bundleName)
			{
			}

			/// <summary>
			/// Exposes the protected load results so the test can check their types and names.
			/// </summary>
			public Object Renderer { get { return gameObjectRequest; } }

			public Object Material { get { return materialRequest; } }
		}

		[Fact]
		public void AWeaponElementLoadsItsRendererMaterialAndBoneNamesOnceDownloaded()
		{
			// The process id keeps the folder apart from other test runs.
			string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "misc-weapons-" + System.Environment.ProcessId);
			System.IO.Directory.CreateDirectory(dir);
			// Each line of the bundle text names an asset type, then its name and values; the two
			// StringHolder lines give the bone names read per gender.
			System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "warrior_sword_01.assetbundle"),
				"GameObject rendererobject\nMaterial sword_01\nStringHolder male_bonenames Bip01 Bip01_R_Hand\nStringHolder female_bonenames Bip01 Bip01_L_Hand\n");
			CharacterElement.SetAssetBundlePath("file://" + dir + "/");
			try
			{
				LoadedWeapon weapon = new LoadedWeapon("sword_01", "warrior_sword_01");
				world.RunUntil(() => weapon.IsLoaded);
				Assert.IsType<GameObject>(weapon.Renderer);
				Assert.Equal("sword_01", weapon.Material.name);
				Assert.Equal(new[] { "Bip01", "Bip01_R_Hand" }, weapon.GetBoneNames("male"));
				Assert.Equal(new[] { "Bip01", "Bip01_L_Hand" }, weapon.GetBoneNames("female"));
			}
			finally
			{
				// Resets the path so later weapon loads don't read this folder.
				CharacterElement.SetAssetBundlePath(string.Empty);
			}
		}

		/// <summary>
		/// Gives each [Serializable] field of the component a blank instance, as Unity's serializer
		/// does for a scene object's inspector values.
		/// </summary>
		private static void Serialized(object target)
		{
			// GetFields returns public instance fields only, so private inspector fields stay
			// null.
			foreach (System.Reflection.FieldInfo field in target.GetType().GetFields())
			{
				// Strings are skipped, and so are fields already set; nested objects are filled
				// through recursion.
				if (field.FieldType.IsClass && field.FieldType.IsSerializable && field.FieldType != typeof(string) && field.GetValue(target) == null)
				{
					object value = System.Activator.CreateInstance(field.FieldType);
					Serialized(value);
					field.SetValue(target, value);
				}
			}
		}

		private static void MainMenuTutorialEnabled(bool enabled)
		{
			// Re-initialises GameConfig from inline XML with the flag as lowercase "true" or
			// "false".
			new GameConfig(new XMLParser()).Initialize("<config><param name=\"MAINMENU_TUTORIAL_ENABLED\" value=\"" + enabled.ToString().ToLower() + "\"/></config>");
		}

		[Fact]
		public void TheMainMenuTutorialResumesAtItsSavedStepAdvancesOnItsClickAndSavesItsState()
		{
			Account account = world.Server.Account;
			MainMenuTutorialEnabled(true);
			// The saved step is sent to the server; the wait confirms the account holds
			// FIGHT_MEREK before the tutorial starts.
			DuelingBladesInjector.SettingsService.UpdateSetting(Setting.MAINMENU_TUTORIAL, (byte) MainMenuTutorialState.FIGHT_MEREK);
			world.RunUntil(() => account.Settings.ContainsKey(Setting.MAINMENU_TUTORIAL) && account.Settings[Setting.MAINMENU_TUTORIAL] == (byte) MainMenuTutorialState.FIGHT_MEREK);
			GameObject camera = new GameObject("MainMenuCamera");
			MainMenuTutorial tutorial = new GameObject("MainMenuTutorial").AddComponent<MainMenuTutorial>();
			Serialized(tutorial);
			// State names are the enum names as ToString gives them.
			tutorial.ClickMerekState.TutorialStateName = MainMenuTutorialState.FIGHT_MEREK.ToString();
			tutorial.ClickMerekState.MenuClickAction = MenuClickAction.FIGHT_AI;
			tutorial.saveCompleteState.TutorialStateName = MainMenuTutorialState.COMPLETED.ToString();
			tutorial.saveCompleteState.MainMenuTutorialState = MainMenuTutorialState.COMPLETED;
			try
			{
				world.RunUntil(() => DuelingBladesInjector.GUIStateService.IsTutorialActive);
				// ENEMY_TAB doesn't match the FIGHT_AI action, so only the second call, through
				// the string overload, advances the tutorial to the completed state.
				MainMenuTutorial.NotifyClickAction(MenuClickAction.ENEMY_TAB);
				MainMenuTutorial.NotifyClickAction(MenuClickAction.FIGHT_AI.ToString());
				world.RunUntil(() => account.Settings[Setting.MAINMENU_TUTORIAL] == (byte) MainMenuTutorialState.COMPLETED);

				// With COMPLETED saved, a new tutorial destroys itself, which Unity's == null
				// check reports.
				MainMenuTutorial again = new GameObject("MainMenuTutorial").AddComponent<MainMenuTutorial>();
				Serialized(again);
				world.RunUntil(() => again == null);
			}
			finally
			{
				Object.Destroy(tutorial.gameObject);
				Object.Destroy(camera);
				// Turns the tutorial off again in GameConfig for later tests.
				MainMenuTutorialEnabled(false);
			}
			// Once the tutorial is destroyed, the GUI state no longer reports a tutorial as
			// active.
			world.RunUntil(() => !DuelingBladesInjector.GUIStateService.IsTutorialActive);
		}
	}
}
