// The start: plays Unity's part for the game's three starts. It creates the start scene's objects
// that the code looks up by name, with the game's own components and their inspector values, sets
// the platform, then runs the stand-in engine's frames until the first screen is up.
// Usage: Example web|mobile|dev [--facebook|--kongregate] [--with-character] [--name NAME]
//        [--token T] [--user-id N] [--fresh-device] [--no-server] [--stay] [--timeout SECONDS]
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.GUIUtility;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.LoadLevelUtility;
using CalvoTra.UnityCommons.Util.Loading;
using UnityEngine;

public static class Program
{
	private const string DecryptConfigKey = "DEVCONFIGKEYFORTHELOCALSTANDIN01";

	private static string[] args;
	private static string step = "scene created";

	/// <summary>
	/// The stand-in server the example started, or null with --no-server.
	/// </summary>
	public static GameServer.StandInServer Server;

	public static int Main(string[] arguments)
	{
		bool reached = Start(arguments);
		if (reached && Has("--drop-link") && Server != null)
		{
			reached = DropLink(Server, DuelingBladesInjector.CharactersDataContainer.ActivePlayer.Name);
		}
		while (reached && Has("--stay"))
		{
			Engine.RunUntil(() => false, 60);
		}
		if (!reached)
		{
			Console.WriteLine("[example] Stopped; last step reached: " + step);
		}
		if (Server != null)
		{
			Server.Stop();
		}
		return reached ? 0 : 1;
	}

	/// <summary>
	/// Starts the server (unless --no-server), builds the start scene and runs frames until the
	/// first screen is up; false when the start stopped before it.
	/// </summary>
	public static bool Start(string[] arguments)
	{
		args = arguments;
		string start = args.Length > 0 && !args[0].StartsWith("--") ? args[0] : "web";
		Application.dataPath = FindAssets();
		string config = Application.dataPath + "/Resources/Config/dev_config";
		int port = (int) XDocument.Load(config + ".xml").Root.Elements("param").First(p => (string) p.Attribute("name") == "SERVER_PORT").Attribute("value");
		// First: PlayerPrefs reads the device's file at its first call.
		Device(config);

		GameServer.StandInServer server = null;
		if (!Has("--no-server"))
		{
			server = Server = new GameServer.StandInServer(port);
			// The page's test token is the one the stand-in server accepts for the web start.
			server.AcceptedToken = start == "web" ? "TESTTOKEN" : null;
			server.Start();
			Console.WriteLine("[example] Stand-in server on 127.0.0.1:" + server.Port);
			if (Has("--with-character"))
			{
				GiveCharacter(server);
			}
		}
		Observe();

		switch (start)
		{
			case "web": WebScene(config); break;
			case "mobile": MobileScene(config); break;
			case "dev": DevScene(); break;
			default: throw new ArgumentException("Start must be web, mobile or dev.");
		}

		GUIStateService guiState = DuelingBladesInjector.GUIStateService;
		ILoadingTaskUtil loading = DuelingBladesInjector.ILoadingTaskUtil;
		bool loaded = false, creation = false;
		bool reached = Engine.RunUntil(() =>
		{
			Page(start);
			var active = DuelingBladesInjector.CharactersDataContainer.ActivePlayer;
			if (!loaded && active != null)
			{
				loaded = true;
				Milestone("Character loaded (SM_LOAD_CHARACTER_RESPONSE): " + active.Name + ", level " + active.PlayerCommonData.Level);
			}
			if (!creation && GameObject.Find("GUIManager/PlayerCreationGUIConnector") != null)
			{
				creation = true;
				Milestone("No character (SM_LOAD_CHARACTER_RESPONSE): character creation tasks started, EnableGUI<PlayerCreationGUIConnector>");
			}
			if (DuelingBladesInjector.IServerConnectionService.ReconnectionBlocked)
			{
				step = "Authorisation refused (SM_AUTH_RESPONSE_ENCRYPTED not OK): reconnection blocked";
				return true;
			}
			if (creation && GameObject.Find("GUI") == null && GameObject.Find("PlayerCreationElements") == null)
			{
				step += "; stops in PlayerCreationGUIConnector.Init: the creation screen's objects \"GUI\" and \"PlayerCreationElements\" are not written";
				return true;
			}
			return (guiState.ActiveGUI == GUIType.CharacterCreation || guiState.ActiveGUI == GUIType.MainMenu) && !loading.InProgress();
		}, Value("--timeout", 30));

		if (!reached || (guiState.ActiveGUI != GUIType.CharacterCreation && guiState.ActiveGUI != GUIType.MainMenu))
		{
			return false;
		}
		var player = DuelingBladesInjector.CharactersDataContainer.ActivePlayer;
		Console.WriteLine(guiState.ActiveGUI == GUIType.MainMenu
			? "[example] First screen: MainMenu (character " + player.Name + ", level " + player.PlayerCommonData.Level + ")"
			: "[example] First screen: CharacterCreation");
		return true;
	}

	/// <summary>
	/// The repository's Assets folder, looked for upwards from the current directory and from the
	/// example's own location.
	/// </summary>
	private static string FindAssets()
	{
		foreach (string from in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
		{
			for (DirectoryInfo dir = new DirectoryInfo(from); dir != null; dir = dir.Parent)
			{
				if (Directory.Exists(Path.Combine(dir.FullName, "Assets", "Resources", "Config")))
				{
					return Path.Combine(dir.FullName, "Assets");
				}
			}
		}
		throw new DirectoryNotFoundException("No Assets/Resources/Config above the current directory or the example.");
	}

	private static bool Has(string flag)
	{
		return args.Contains(flag);
	}

	private static string Text(string option, string fallback)
	{
		int i = Array.IndexOf(args, option);
		return i >= 0 && i + 1 < args.Length ? args[i + 1] : fallback;
	}

	private static int Value(string option, int fallback)
	{
		return int.Parse(Text(option, fallback.ToString()));
	}

	private static void Milestone(string text)
	{
		step = text;
		Console.WriteLine("[example] " + text);
	}

	/// <summary>
	/// Prints the milestones the example can see from outside the game's code.
	/// </summary>
	private static void Observe()
	{
		GameConfig.OnConfigLoaded += () => Milestone("Config loaded: version " + GameConfig.GetStringParam("VERSION_NAME"));
		var callbacks = DuelingBladesInjector.ServerConnectionCallbacks;
		callbacks.OnConnectedToServer += () => Milestone("Connected to 127.0.0.1:" + GameConfig.GetIntParam("SERVER_PORT") + " (SM_INIT received)");
		callbacks.OnAuthorizedToServer += () => Milestone("Authorised (SM_CONNECTION_STATE 1), CM_LOAD_CHARACTER sent");
		DuelingBladesInjector.GUIStateService.OnGUIUpdated += gui => Milestone("GUI enabled: " + gui);
	}

	private static GameObject Make(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		foreach (Type type in components)
		{
			go.AddComponent(type);
		}
		return go;
	}

	/// <summary>
	/// The objects every start scene holds: the game container with its services' components, the
	/// GUI container, the GUI manager and the UI type, in the level of that name (as the game loads
	/// its levels: "StartUpPage_NGUI"). The injector starts last (in Awake of
	/// DuelingBladesDIHelper), once the objects it looks up exist.
	/// </summary>
	private static void CommonScene(DuelingBladesLevel level, UIType uiType, bool ngui)
	{
		Application.loadedLevelName = level + "_" + uiType;
		Make("_InitializationContainer", null, typeof(InitializationContainer));
		Make("UITypeSetter", null, typeof(UITypeSetter)).GetComponent<UITypeSetter>().type = uiType;
		Make("GUIManager", null, typeof(GUIManager), typeof(PersistedObject));
		Make("_GameContainerGUI", null, typeof(PersistedObject),
			ngui ? typeof(SceneLoaderNGUI) : typeof(SceneLoaderUnity),
			ngui ? typeof(LoadingBarNGUI) : typeof(LoadingBarUnityGUI),
			ngui ? typeof(PopupWindowNGUI) : typeof(PopupWindowUnityGUI));
		if (ngui)
		{
			var gui = GameObject.Find("_GameContainerGUI");
			gui.GetComponent<SceneLoaderNGUI>().Tips = new SceneLoaderNGUI.TipsContainer { TipSpriteNames = new string[0] };
			gui.GetComponent<PopupWindowNGUI>().PopupsToCache = new System.Collections.Generic.List<CalvoTra.DuelingBlades.Popup_Window.Popup>();
			gui.GetComponent<PopupWindowNGUI>().popPeices = new PopupWindowNGUI.PopupPeices();
			// The loading bar's prefab, kept as an asset is: its anchor, the filled sprite and the
			// label that the bar draws on.
			GameObject loadingBar = Make("LoadingBar", null, typeof(UIAnchor));
			Make("Bar", loadingBar.transform, typeof(UIFilledSprite));
			Make("Text", loadingBar.transform, typeof(UILabel));
			GameObject.DontDestroyOnLoad(loadingBar);
			gui.GetComponent<LoadingBarNGUI>().goLoadingBarPrefab = loadingBar;
		}
		else
		{
			var bar = GameObject.Find("_GameContainerGUI").GetComponent<LoadingBarUnityGUI>();
			bar.frameImage = new Texture2D(400, 60);
			bar.barImage = new Texture2D(320, 24);
			// The popup GUI's skin and frame are art: blank placeholders, with the styles that the
			// popup templates and its close button name.
			var popup = GameObject.Find("_GameContainerGUI").GetComponent<PopupWindowUnityGUI>();
			var styles = XDocument.Load(Application.dataPath + "/Resources/StaticData/popup_windows.xml").Descendants()
				.SelectMany(e => e.Attributes()).Where(a => a.Name.LocalName.EndsWith("GStyle", StringComparison.OrdinalIgnoreCase))
				.Select(a => a.Value).Append(popup.gStyleButtonClose).Distinct();
			popup.gSkin = new GUISkin { customStyles = styles.Select(name => new GUIStyle { name = name, normal = new GUIStyleState { background = new Texture2D(64, 32) } }).ToArray() };
			popup.edgeVerticalImage = new Texture2D(8, 64);
			popup.edgeHorizontalImage = new Texture2D(64, 8);
		}
		GameObject container = Make("_GameContainer", null, typeof(GameContainer), typeof(AudioSource), typeof(MusicPlayerSettings),
			typeof(DBAnalyticsSettings), typeof(PopupWindow), typeof(GlobalTimer), typeof(ImageDownloader), typeof(PersistedObject));
		container.AddComponent<DuelingBladesDIHelper>();
		container.AddComponent<ServerRequestsExecutor>();
		container.AddComponent<ReconnectionController>();
	}

	private static DuelingBladesGameConnection Connection(GameObject go)
	{
		var connection = go.AddComponent<DuelingBladesGameConnection>();
		connection.DelayTryConnect = 2;
		connection.ConnectionAttempts = 3;
		return connection;
	}

	/// <summary>
	/// The web start scene: splash camera, GameStarter with its connection, and the page's
	/// FacebookConnector. With --facebook or --kongregate it runs as the web player, and Page
	/// answers its calls to the page.
	/// </summary>
	private static void WebScene(string config)
	{
		bool page = Has("--facebook") || Has("--kongregate");
		Application.platform = page ? RuntimePlatform.WindowsWebPlayer : RuntimePlatform.LinuxPlayer;
		Application.srcValue = "http://127.0.0.1/DuelingBlades.unity3d?accessToken=" + Text("--token", "TESTTOKEN")
			+ "&platformType=FACEBOOK&userId=" + Text("--user-id", "100001") + "&sandbox=true&request_ids=&feed_id=";
		CommonScene(DuelingBladesLevel.StartUpPage, UIType.UNITY, false);
		Make("FacebookConnector", null, typeof(FacebookContainer));
		var splash = Make("Main Camera", null, typeof(Camera), typeof(SplashPage)).GetComponent<SplashPage>();
		splash.gSkin = new GUISkin();
		splash.backdrop = new Texture2D(750, 640);
		splash.KongregateGuestBackdrop = new Texture2D(750, 640);
		GameObject starterObject = Make("GameStarter", null);
		var starter = starterObject.AddComponent<GameStarter>();
		starter.ConfigXmlURL = "file://" + config;
		starter.DecryptConfigKey = DecryptConfigKey;
		starter.TestFacebookAcessCode = Text("--token", "TESTTOKEN");
		starter.DuelingBladesGameConnection = Connection(starterObject);
	}

	private static int pageCalls;

	/// <summary>
	/// Plays the web page: answers the game's ExternalEval calls with the SendMessage calls into
	/// GameStarter that the page's script makes.
	/// </summary>
	private static void Page(string start)
	{
		for (; pageCalls < Application.externalCalls.Count; pageCalls++)
		{
			string call = Application.externalCalls[pageCalls];
			GameObject starter = GameObject.Find("GameStarter");
			string user = Text("--user-id", "100001") + "|" + Text("--name", "KongPlayer") + "|" + Text("--token", "TESTTOKEN");
			if (start != "web" || starter == null)
			{
				continue;
			}
			if (call.Contains("kongregateUnitySupport.initAPI"))
			{
				Console.WriteLine("[example] Page: " + (Has("--kongregate") ? "OnKongregateAPILoaded(" + user + ")" : "InitializeForFacebook, page URL " + Application.srcValue));
				starter.SendMessage(Has("--kongregate") ? "OnKongregateAPILoaded" : "InitializeForFacebook", Has("--kongregate") ? user : "");
			}
			else if (call.Contains("'OnKongregateUserLogIn'"))
			{
				Console.WriteLine("[example] Page: not a guest, OnKongregateUserLogIn(" + user + ")");
				starter.SendMessage("OnKongregateUserLogIn", user);
			}
			else if (call.Contains("'OnKongregateInviterId'"))
			{
				Console.WriteLine("[example] Page: OnKongregateInviterId(\"\")");
				starter.SendMessage("OnKongregateInviterId", "");
			}
		}
	}

	/// <summary>
	/// The device's storage (asset cache and PlayerPrefs), kept from start to start; --fresh-device
	/// clears it, as a new install. Otherwise the cache holds each bundle of the config that it
	/// has no file of, at its version (the asset server's placeholder), and the one-time
	/// device-login warning was answered, as on a device that has played before; a stale bundle
	/// stays for the game's update to download again.
	/// </summary>
	private static void Device(string config)
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "example-device");
		if (Has("--fresh-device"))
		{
			if (Directory.Exists(Application.persistentDataPath))
			{
				Directory.Delete(Application.persistentDataPath, true);
			}
			return;
		}
		string cache = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "assetbundles", "animations")).FullName;
		var bundles = XDocument.Load(config + ".xml").Root.Element("asset_bundle_versions").Elements("asset_bundle").ToList();
		foreach (XElement bundle in bundles.Where(b => Directory.GetFiles(cache, b.Attribute("name").Value + "_*").Length == 0))
		{
			string name = bundle.Attribute("name").Value;
			File.WriteAllText(Path.Combine(cache, name + "_" + bundle.Attribute("version").Value + ".assetbundle"), GameServer.AssetServer.Bundle(name));
		}
		PlayerPrefs.SetInt("DB.ANDROID.LOGIN.DEVICE", 1);
		Console.WriteLine("[example] Device: " + bundles.Count + " cached asset bundles, device-login warning answered before");
	}

	private static void MobileScene(string config)
	{
		Application.platform = RuntimePlatform.Android;
		CommonScene(DuelingBladesLevel.StartUpPage, UIType.NGUI, true);
		GameObject camera = Make("Camera", Make("UI Root (2D)", Make("PersistentMainMenu", null, typeof(PersistedObject)).transform).transform, typeof(Camera), typeof(UICamera));
		GameObject screen = Make("StartUpGameMobile", camera.transform);
		GameObject panel = Make("BottomPanel", screen.transform);
		var gui = screen.AddComponent<MobileGameStarterNGUI>();
		gui.PlayButtons = new MobileGameStarterNGUI.PlayButtonInfo
		{
			BottomPanel = panel,
			FacebookButton = Make("FacebookButton", panel.transform, typeof(UIButton)),
			GameCenterButton = Make("GameCenterButton", panel.transform, typeof(UIButton)),
			AndroidPlayButton = Make("AndroidPlayButton", panel.transform, typeof(UIButton)),
		};
		gui.VersionText = Make("VersionText", screen.transform).AddComponent<UILabel>();
		gui.MessageText = Make("MessageText", screen.transform).AddComponent<UILabel>();
		GameObject starterObject = Make("MobileGameStarter", null);
		var starter = starterObject.AddComponent<MobileGameStarter>();
		starter.AndroidConfigXmlUrl = "file://" + config;
		starter.TestConfigName = "dev_config";
		starter.DecryptConfigKey = DecryptConfigKey;
		starter.GameStarterGUI = gui;
		starter.GameConnection = Connection(starterObject);
		if (!Engine.RunUntil(() => gui.MessageText.text == "Dueling Blades is up to date!" && panel.activeInHierarchy, Value("--timeout", 30)))
		{
			return;
		}
		Milestone("Asset check passed; pressing the Android play button");
		gui.PlayButtons.AndroidPlayButton.SendMessage("OnClick");
	}

	private static void DevScene()
	{
		Application.platform = RuntimePlatform.LinuxPlayer;
		CommonScene(DuelingBladesLevel.DevLoginScene, UIType.NGUI, true);
		Make("FakeAuthActivator", null, typeof(FakeAuthActivator));
		// The scene's NGUI camera, which the loading bar hangs from.
		Make("Camera", Make("UI Root (2D)", null).transform, typeof(Camera), typeof(UICamera));
		GameObject guiObject = Make("DevLoginGUI", null);
		GameObject nameBox = Make("NameBox", guiObject.transform);
		var gui = guiObject.AddComponent<DevLoginNGUI>();
		gui.lblInputAccountName = Make("InputAccountName", nameBox.transform).AddComponent<UILabel>();
		gui.inputBox = nameBox.AddComponent<UIInput>();
		gui.inputBox.label = gui.lblInputAccountName;
		gui.lblVersion = Make("Version", guiObject.transform).AddComponent<UILabel>();
		gui.btnPlay = Make("PlayButton", guiObject.transform).AddComponent<UIButton>();
		gui.lblAccountName = Make("AccountNameLabel", guiObject.transform, typeof(UILabel));
		var login = Make("DevLogin", null).AddComponent<DevLogin>();
		login.ConfigName = "dev_config";
		if (!Engine.RunUntil(() => gui.btnPlay.gameObject.activeInHierarchy, Value("--timeout", 30)))
		{
			return;
		}
		string name = Text("--name", "DevPlayer");
		Milestone("Login shown (" + gui.lblVersion.text + "); typing \"" + name + "\" into the name box and pressing Play");
		nameBox.SendMessage("OnClick");
		gui.inputBox.text = name;
		gui.btnPlay.SendMessage("OnClick");
	}

	/// <summary>
	/// The server drops the link; ReconnectionController reconnects, the handshake runs again and
	/// SM_CONNECTION_STATE 2 finds the main menu still up.
	/// </summary>
	private static bool DropLink(GameServer.StandInServer server, string name)
	{
		int authorisations = 0;
		DuelingBladesInjector.ServerConnectionCallbacks.OnAuthorizedToServer += () => authorisations++;
		Console.WriteLine("[example] The server drops the link");
		server.Stop();
		server.Start();
		StateWatch watch = new StateWatch(Console.Out, "Received connection state: 2");
		Console.SetOut(watch);
		bool restored = Engine.RunUntil(() => authorisations > 0 && watch.Seen && !DuelingBladesInjector.ILoadingTaskUtil.InProgress()
			&& DuelingBladesInjector.CharactersDataContainer.ActivePlayer.Name == name
			&& DuelingBladesInjector.GUIStateService.ActiveGUI == GUIType.MainMenu && DuelingBladesInjector.IConnection.Connected, Value("--timeout", 30));
		Console.WriteLine(restored ? "[example] Link restored: MainMenu (character " + name + ")" : "[example] Link not restored");
		return restored;
	}

	/// <summary>
	/// Passes the game's console output on and tells when a line holding the text went by.
	/// </summary>
	private class StateWatch : StringWriter
	{
		private readonly TextWriter output;
		private readonly string text;

		public StateWatch(TextWriter output, string text)
		{
			this.output = output;
			this.text = text;
		}

		public bool Seen { get; private set; }

		public override void WriteLine(string line)
		{
			Seen |= line != null && line.Contains(text);
			output.WriteLine(line);
		}
	}

	private static void GiveCharacter(GameServer.StandInServer server)
	{
		// The male starter look that the creation screen offers first.
		server.Account.CreateCharacter(Text("--name", "Hero"), true, 101, 101, 301, 301, 1101, 1101, 1201, 1301);
		Console.WriteLine("[example] The stand-in server's account has the character " + server.Account.Name);
	}
}
