/*
 * Drives the mobile startup screen from launch up to the server connection. Start loads the game
 * config, either a bundled test file in the editor or a downloaded file decrypted with
 * DecryptConfigKey. FinalizeGameSetup then waits out the splash time, checks that login is enabled
 * and compares asset bundles, prompting for or downloading updates. Once the game is up to date,
 * the GUI's login buttons lead to Facebook, Game Center or Android-device login; each fills the
 * shared PlatformService with a user id, platform type and credential, then calls
 * GameConnection.StartGameConnection. The isConnecting and loginState fields track progress, and
 * failure paths reshow the login buttons.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Security.Cryptography;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.StartupPage;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Popup_Window.Options;
using CalvoTra.UnityCommons.Util.Loading;
using CalvoTra.UnityCommons.Util;
using CalvoTra.DuelingBlades.LoadLevelUtility;
using CalvoTra.DuelingBlades.Facebook;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Misc;
using CalvoTra.DuelingBlades.Misc;
using CalvoTra.Duelingblades.Network;

/// <summary>
/// Passed as this to the update tasks and nested button options below, which call back into its
/// members.
/// </summary>
public class MobileGameStarter : MonoBehaviour, MobileGameUpdateHandler
{
	/// <summary>
	/// Shown when there is no network at start and after the config download runs out of retries;
	/// OnError pairs it with a button that quits the app.
	/// </summary>
	private const string INTERNET_ERROR_MESSAGE = "Dueling Blades requires at least a 3G internet connection to play. Please check your signal or connect to a WIFI network.";
	public const string UPDATE_ERROR_MESSAGE = "An error occured while updating, please check your internet connection and try again";
	private const string CHECKING_UPDATES_MESSAGE = "Checking for game updates...";
	private const string LoadingBarText = "Updating Dueling Blades File(s)";

	/// <summary>
	/// Start creates a new download on the first and second error and reports failure on the third.
	/// </summary>
	private const int MAX_ERROR_COUNT = 3; //Max error allowance
	/// <summary>
	/// Seconds from Start until the music begins and until the update check may run;
	/// FinalizeGameSetup subtracts the time config loading already took.
	/// </summary>
	private const float SPLASH_SCREEN_TIME = 4.5f;

	/// <summary>
	/// PlayerPrefs keys; once a key exists, its one-time warning or confirmation is skipped on
	/// later launches.
	/// </summary>
	private const string WARNING_GAMECENTER_SHOWN = "WARNING_GAMECENTER_WAS_SHOWN";
	private const string WARNING_ANDROID_LOGIN_SHOWN = "DB.ANDROID.LOGIN.DEVICE";
	/// <summary>
	/// PlayerPrefs key holding the generated Android device password, which is created once and
	/// sent on every Android login.
	/// </summary>
	private const string DUELING_BLADES_ANDROID_PASSWORD = "DB.ANDROID.LOGIN.PASSWORD";
	private const string WARNING_DEVICE_TESTED_SHOWN = "WARNING_DEVICE_TESTED_SHOWN";

	/// <summary>
	/// A Game Center failure reported sooner than this many seconds after the login request is
	/// treated as Game Center being disabled.
	/// </summary>
	private const float DISABLE_FAILED_GAMCENTER_LOGIN_TIME = 0.5f;

	// Config xml URLs
	public string IosConfigXmlUrl;
	/// <summary>
	/// getConfigURL uses this for every non-iPhone player outside the editor.
	/// </summary>
	public string AndroidConfigXmlUrl;
	/// <summary>
	/// File name under Resources/Config, used by the editor test config and by the editor file URL
	/// in getConfigURL.
	/// </summary>
	public string TestConfigName;

	/// <summary>
	/// Passed to gameConfig.Initialize only for the downloaded config; the bundled test config is
	/// loaded without it.
	/// </summary>
	public string DecryptConfigKey;

	//Constant strings
	private string FULL_PATCH_MESSAGE = "You will need 40 MB of free space.  Do you wish to continue?";
	private string UPDATE_PATCH_MESSAGE = "Dueling Blades requires an Update.  We recommend to connect to WIFI for the patch otherwise data charges may apply.  Do you wish to continue?";

	public MobileGameStarterGUI GameStarterGUI;
	public DuelingBladesGameConnection GameConnection;

	/// <summary>
	/// Services come from DuelingBladesInjector when the component is constructed, before Start
	/// runs.
	/// </summary>
	private readonly GameConfig gameConfig = DuelingBladesInjector.GameConfig;
	private readonly PopupService popupService = DuelingBladesInjector.PopupService;
	private readonly ILoadingTaskUtil loadingUtil = DuelingBladesInjector.ILoadingTaskUtil;
	private readonly LoadingBar loadingBar = DuelingBladesInjector.LoadingBar;
	private readonly FacebookConnect facebookConnect = DuelingBladesInjector.FacebookConnect;
	private readonly GameCenterConnect gameCenterConnect = DuelingBladesInjector.GameCenterConnect;
	private readonly PlatformService platformService = DuelingBladesInjector.PlatformService;
	private readonly MusicPlayerContainer musicPlayerContainer = DuelingBladesInjector.MusicPlayerContainer;
	private readonly ServerConnectionCallbacks serverConnectionCallbacks = DuelingBladesInjector.ServerConnectionCallbacks;
	private readonly TestedAndroidDevicesData testedAndroidDevicesData = DuelingBladesInjector.TestedAndroidDevicesData;

	public GameObject PreludePrefab;

	public string TestFacebookAccessToken;
	/// <summary>
	/// Used as the platform user id whenever TestFacebookLogin is set.
	/// </summary>
	public long TestFacebookUserId = 100002777638067;
	/// <summary>
	/// Makes OnFacebookPlay skip the SDK; the test access token is used only if the app is also
	/// running in the editor.
	/// </summary>
	public bool TestFacebookLogin;

	/// <summary>
	/// Honoured only in the editor; other platforms always download the config.
	/// </summary>
	public bool UseTestConfig;

	/// <summary>
	/// When false, the Game Center button only shows an error popup.
	/// </summary>
	public bool GameCenterEnabled;
	
	private string accessToken = string.Empty; //access token for facebook.

	private int errorCount;

	/// <summary>
	/// Which external login is pending; the resume check and the Game Center callback act only when
	/// it matches their attempt.
	/// </summary>
	private LoginState loginState;
	/// <summary>
	/// Set when FinalizeGameSetup finishes, so pause and resume events before that are ignored.
	/// </summary>
	private bool isInitialized = false;
	/// <summary>
	/// Blocks a second Facebook or Game Center login while one is running; failure paths clear it
	/// so the buttons work again.
	/// </summary>
	private bool isConnecting = false;
	/// <summary>
	/// Realtime at Start, used to keep the splash screen up for SPLASH_SCREEN_TIME in total.
	/// </summary>
	private float startTime;

	/// <summary>
	/// Realtime when the Game Center login was requested, used to tell a quick refusal from a
	/// failed attempt.
	/// </summary>
	private float gameCenterLoginStartTime;

	private IEnumerator Start()
	{
		Application.targetFrameRate = 30;
		startTime = Time.realtimeSinceStartup;
		RegisterEventListeners();

		// The music runs on its own timer, in parallel with config loading.
		StartCoroutine(StartMusic());

		if (IsConnectedToInternet())
		{
			// The bundled config is used only when UseTestConfig is set and the app runs in the
			// editor; otherwise the config is fetched from getConfigURL, which in the editor is a
			// local file URL.
			if (UseTestConfig && (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor))
			{
				LoadTestConfig();
				
				StartCoroutine(FinalizeGameSetup());
			}
			else
			{
				var configXmlWWW = new WWW(getConfigURL());

				// Polled once per frame. If the request reports an error before it is done, a
				// fresh request replaces it until errorCount reaches MAX_ERROR_COUNT.
				while (!configXmlWWW.isDone)
				{
					if (configXmlWWW.error != null)
					{
						if (++errorCount < MAX_ERROR_COUNT) //Try max error count times.
						{
							configXmlWWW = new WWW(getConfigURL());
						}
						else
						{
							OnError(INTERNET_ERROR_MESSAGE);
						}
					}
					yield return 0;
				}

				// Only a download that ended without error initializes the config, and
				// FinalizeGameSetup starts only after that, since it reads config parameters.
				if (configXmlWWW.error == null)
				{
					// Read the file
					gameConfig.Initialize(configXmlWWW.bytes, DecryptConfigKey);
					StartCoroutine(FinalizeGameSetup());
				}
				else
				{	
					OnError("Error downloading config. Please check your internet connection and try again");
				}
			}
		}
		else //No internet...
		{
			OnError(INTERNET_ERROR_MESSAGE);
		}
	}

	private IEnumerator FinalizeGameSetup()
	{
		setupGameStarter();

		// Waits out what remains of the splash time: if config loading took 1.2 s the wait is 3.3
		// s, and if it took 6 s Mathf.Max clamps it to 0.
		float timeToCheckUpdates = Mathf.Max(0, SPLASH_SCREEN_TIME - (Time.realtimeSinceStartup - startTime));
		yield return new WaitForSeconds(timeToCheckUpdates);
		// When login is disabled, CheckGameUpdates never runs, so this path never offers the login
		// buttons.
		if (GameConfig.GetBoolParam("GAME_LOGIN_ENABLED"))
		{
			// On Android the tested-device check runs once per install; the key is stored before
			// the check, so the warning never repeats.
			if (!PlayerPrefs.HasKey(WARNING_DEVICE_TESTED_SHOWN) && Application.platform == RuntimePlatform.Android)
			{
				PlayerPrefs.SetInt(WARNING_DEVICE_TESTED_SHOWN, 1);
				CheckIfAndroidDeviceIsDisabled();
			}
			CheckGameUpdates();
		}
		else
		{
			SetStatusMessage("GAME IS CURRENTLY DISABLED!");
			popupService.DisplayError("Game is currently disabled! You can not play at this time...");
		}

		// Set on both branches after the splash wait, so OnApplicationPause reacts only from here
		// on.
		isInitialized = true;
	}

	/// <summary>
	/// Shows an information popup when SystemInfo.deviceModel exactly matches no ModelName in the
	/// tested list; startup continues either way.
	/// </summary>
	private void CheckIfAndroidDeviceIsDisabled()
	{
		var deviceFound = false;
		foreach (var deviceSetting in testedAndroidDevicesData.TestedAndroidDeviceSettings)
		{
			if (SystemInfo.deviceModel == deviceSetting.ModelName)
			{
				deviceFound = true;
				break;
			}
		}

		if (!deviceFound)
		{
			popupService.DisplayInformation("WARNING: This device has not yet been tested with Dueling Blades.  We apologize if any issues arise.");
		}
	}
	
	private void OnDestroy()
	{
		// Removes exactly the handlers added in RegisterEventListeners, so the shared GUI and
		// callback objects stop calling into a destroyed starter; keep the two lists in step.
		UnregisterEventListeners();
	}

	private IEnumerator StartMusic()
	{
		// Uses the same splash time as FinalizeGameSetup, measured from when this coroutine
		// starts.
		yield return new WaitForSeconds(SPLASH_SCREEN_TIME);
		musicPlayerContainer.ForcePlayMusicScene(DuelingBladesLevel.BattleScene_1);
	}

	private void RegisterEventListeners()
	{
		GameStarterGUI.OnLoginWithFacebook += OnFacebookPlay;
		GameStarterGUI.OnLoginWithGameCenter += OnGameCenterPlay;
		GameStarterGUI.OnLoginWithAndroidDevice += OnLoginWithAndroidDevice;
		
		// SM_AUTH_RESPONSE_ENCRYPTED_REQUEST broadcasts each server auth result through this
		// callback object.
		serverConnectionCallbacks.OnReceivedAuthResult += OnReceivedAuthResult;
		serverConnectionCallbacks.OnAuthorizedToServer += OnAuthorizedSuccess;
		serverConnectionCallbacks.OnConnectedToServer += OnConnectedSuccess;
	}
	
	private void UnregisterEventListeners()
	{
		GameStarterGUI.OnLoginWithFacebook -= OnFacebookPlay;
		GameStarterGUI.OnLoginWithGameCenter -= OnGameCenterPlay;
		GameStarterGUI.OnLoginWithAndroidDevice -= OnLoginWithAndroidDevice;
		
		serverConnectionCallbacks.OnReceivedAuthResult -= OnReceivedAuthResult;
		serverConnectionCallbacks.OnAuthorizedToServer -= OnAuthorizedSuccess;
		serverConnectionCallbacks.OnConnectedToServer -= OnConnectedSuccess;
	}

	private void OnConnectedSuccess()
	{
		SetStatusMessage("Successfully Connected! Logging in...");
	}

	private void OnAuthorizedSuccess()
	{
		SetStatusMessage("Logged In! Loading Account Info...");
	}
	
	/// <summary>
	/// Handles only the failure results; AUTH_OK, AUTH_OK_WAIT and any other value leave the status
	/// unchanged here. Failures reshow the login buttons, while a wrong client version ends in an
	/// error whose only button quits.
	/// </summary>
	private void OnReceivedAuthResult(AuthResult authResult)
	{
		switch (authResult) {
		case AuthResult.AUTH_NO_FB_GROUP:
			UpdateAuthState("You currently do not have permissions to play this game!", true);
			break;
		case AuthResult.AUTH_FAILED:
			UpdateAuthState("Your account information was invalid! Please try again...", true);
			break;
		case AuthResult.AUTH_ERROR:
		case AuthResult.AUTH_DB_ERROR:
			UpdateAuthState("Whoops! An error occured! Please try again...", true);
			break;
		case AuthResult.WRONG_CLIENT_VERSION:
			OnError("Dueling Blades is out of date... Please update!");
			break;
		}
	}

	/// <summary>
	/// With showLogin true it also clears isConnecting and reshows the login buttons so the player
	/// can retry; every caller here passes true.
	/// </summary>
	private void UpdateAuthState(string message, bool showLogin)
	{
		SetStatusMessage(message);
		if (showLogin)
		{
			isConnecting = false;
			GameStarterGUI.ShowLoginOptions(true);
		}
	}
	
	private void OnApplicationPause(bool pause)
	{
		if (isInitialized)
		{
			Debug.Log("Application paused? : " + pause);
			if (pause)
			{
				
			}
			else
			{
				// On resume with a Facebook login still pending, the outcome is checked.
				if (loginState == LoginState.FB_LOGIN_ATTEMPT)
				{
					StartCoroutine(CheckFacebookConnectionProgress());
				}
			}
		}
	
	}

	private IEnumerator CheckFacebookConnectionProgress()
	{
		// Waits one frame before asking the SDK whether the user is logged in.
		yield return 0;
		var isLoggedIn = facebookConnect.IsLoggedIn();
		Debug.Log("Checking fb connect progress: " + isLoggedIn + " login state: " + loginState);
		// On success nothing changes and loginState stays FB_LOGIN_ATTEMPT; any other outcome
		// resets the state and reshows the login buttons.
		if (loginState == LoginState.FB_LOGIN_ATTEMPT && isLoggedIn)
		{
			Debug.Log("App is back, and logged in!");
		}
		else
		{
			Debug.Log("App is back, and not logged in - whoops user.");
			SetStatusMessage("Failed to connect to facebook, Please try again!");
			loginState = LoginState.NO_ATTEMPT;
			GameStarterGUI.ShowLoginOptions(true);
			isConnecting = false;
		}
	}

	private bool IsConnectedToInternet()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	private void LoadTestConfig()
	{
		var textAsset = (TextAsset)Resources.Load("Config/" + TestConfigName, typeof(TextAsset));
		gameConfig.Initialize(textAsset.text);
	}

	/// <summary>
	/// In the editor this is a local file URL to the test config; on iPhone it is IosConfigXmlUrl;
	/// on every other platform it is AndroidConfigXmlUrl.
	/// </summary>
	private string getConfigURL()
	{
		return Application.isEditor ? ("file://" + Application.dataPath + "/Resources/Config/" + TestConfigName) : (Application.platform == RuntimePlatform.IPhonePlayer ? IosConfigXmlUrl : AndroidConfigXmlUrl);
	}

	/// <summary>
	/// Setups the game starter.
	/// </summary>
	private void setupGameStarter()
	{
		GameStarterGUI.SetVersion(GameConfig.GetStringParam("VERSION_NAME"));
	}

	/// <summary>
	/// If every configured bundle needs an update, a full patch is offered; with no bundles
	/// configured, 0 equals 0 and that branch is taken too. If only some bundles need updates, a
	/// patch follows. If none do, login is offered at once.
	/// </summary>
	private void CheckGameUpdates()
	{
		//Set the proper status message
		SetStatusMessage(CHECKING_UPDATES_MESSAGE);

		//Query the bundles that need updates
		var bundlesNeedingUpdates = GameAssetUpdaterUtil.GetBundlesNeedingUpdates();
		
		// Update all of initializer bundles
		if (bundlesNeedingUpdates.Count == GameConfig.GetAssetBundleInfos().Count)
		{
			Debug.Log("Prompting for full patch...");
			// Accepting runs the full asset update and shows the prelude; declining quits the app.
			popupService.DisplayConfirmation(FULL_PATCH_MESSAGE,
				new FullUpdateCallbackButtonOption(this, new FullGameAssetsUpdateTask(this), PreludePrefab),
				new CloseGameButtonConfirmation(ButtonOptionType.CLOSE_POPUP));
		}
		//If there exists some that need to be updated
		else if (bundlesNeedingUpdates.Count > 0)
		{
			//If the environment is on a carrier data connection, ask the user if they still want to update
			if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
			{
				Debug.Log("Prompting for small patch");
				// On carrier data, a partial patch asks first; accepting runs a
				// FullGameAssetsUpdateTask and declining quits.
				popupService.DisplayConfirmation(UPDATE_PATCH_MESSAGE, new CallbackButtonOption(this, new FullGameAssetsUpdateTask(this)),
					new CloseGameButtonConfirmation(ButtonOptionType.CLOSE_POPUP));
			}
			//Otherwise download the patch right away
			else
			{
				Debug.Log("Download small patch");
				// On other networks only the listed bundles are updated, at once, with the loading
				// bar tracking the returned status.
				var loadingStatus = loadingUtil.ExecuteLoadingTasks(new GameAssetsUpdateTask(bundlesNeedingUpdates, this));
				loadingBar.loadingBarOn(LoadingBarText, loadingStatus);
			}
		}
		else
		{
			OnSuccessfulUpdate(); //No game updates, let's just move along.
		}

	}

	/// <summary>
	/// Confirm button of the Android device-lock warning: it closes the popup and records that the
	/// warning was shown, so later logins skip it, then logs in.
	/// </summary>
	class AndroidPlayOption : ButtonOption
	{
        private readonly MobileGameStarter mobileGameStarter;
		
		public AndroidPlayOption(MobileGameStarter mobileGameStarter): base(ButtonOptionType.OK)
		{
			this.mobileGameStarter = mobileGameStarter;
		}
		
		public override void HandleEvent()
		{
			mobileGameStarter.popupService.CloseDisplayedPopup();
			PlayerPrefs.SetInt(WARNING_ANDROID_LOGIN_SHOWN, 1);
			mobileGameStarter.ConnectWithAndroidDevice();
		}		

	}
	
	/// <summary>
	/// Confirm button of the Game Center device-lock warning; the shown-key is written after the
	/// login starts.
	/// </summary>
	class GameCenterPlayOption : ButtonOption
	{
        private readonly MobileGameStarter mobileGameStarter;
		
		public GameCenterPlayOption(MobileGameStarter mobileGameStarter): base(ButtonOptionType.OK)
		{
			this.mobileGameStarter = mobileGameStarter;
		}
		
		public override void HandleEvent() {
			mobileGameStarter.popupService.CloseDisplayedPopup();
			mobileGameStarter.ConnectToGameCenter();
			PlayerPrefs.SetInt(WARNING_GAMECENTER_SHOWN, 1);
		}		
	}

	/// <summary>
	/// Closes the popup and quits the application; it is the only button on OnError popups and the
	/// decline button on patch prompts.
	/// </summary>
	class CloseGameButtonConfirmation : ButtonOption
	{
		private readonly PopupService popupService = DuelingBladesInjector.PopupService;

		public CloseGameButtonConfirmation(ButtonOptionType Id)
			:base(Id)
		{
		}

		public override void HandleEvent()
		{
			popupService.CloseDisplayedPopup();
			Application.Quit ();
		}
	}

	/// <summary>
	/// OK button that closes the popup and runs its loading task through the starter's loading
	/// util, with progress on the loading bar.
	/// </summary>
	class CallbackButtonOption : ButtonOption
	{
		private readonly MobileGameStarter mobileGameStarter;
		private readonly ILoadingTask loadingTask;
		private readonly PopupService popupService = DuelingBladesInjector.PopupService;
		
		public CallbackButtonOption(MobileGameStarter mobileGameStarter, ILoadingTask loadingTask): base(ButtonOptionType.OK)
		{
			this.mobileGameStarter = mobileGameStarter;
			this.loadingTask = loadingTask;
		}

		public override void HandleEvent()
		{
			popupService.CloseDisplayedPopup();
			var loadingStatus = mobileGameStarter.loadingUtil.ExecuteLoadingTasks(loadingTask);
			mobileGameStarter.loadingBar.loadingBarOn(LoadingBarText, loadingStatus);
		}
	}

	class FullUpdateCallbackButtonOption : CallbackButtonOption
	{
		private readonly MobileGameStarter mobileGameStarter;
		private readonly ILoadingTask loadingTask;
		private readonly GameObject preludePrefab;
		private readonly PopupService popupService = DuelingBladesInjector.PopupService;

		public FullUpdateCallbackButtonOption(MobileGameStarter mobileGameStarter, ILoadingTask loadingTask, GameObject preludePrefab): base(mobileGameStarter, loadingTask)
		{
			this.mobileGameStarter = mobileGameStarter;
			this.loadingTask = loadingTask;
			this.preludePrefab = preludePrefab;
		}
		
		public override void HandleEvent()
		{
			base.HandleEvent();
			var prelude = (GameObject)Instantiate(preludePrefab);
			// GameObject.Find returns null if this exact hierarchy path is missing, and reading
			// .transform would then throw.
			prelude.transform.parent = GameObject.Find("PersistentMainMenu/UI Root (2D)/Camera/StartUpGameMobile").transform;
		}
	}

	/// <summary>
	/// The popup's only button quits the app, so every OnError call ends the session.
	/// </summary>
	public void OnError(string errorMessage)
	{
		popupService.DisplayError(errorMessage, new CloseGameButtonConfirmation(ButtonOptionType.CLOSE_POPUP));
	}
	
	public void SetStatusMessage(string statusMessage)
	{
		GameStarterGUI.SetStatusMessage(statusMessage);
	}

	public void OnSuccessfulUpdate()
	{
		Debug.Log("MobileGameStarter#OnSuccessfulUpdate");

		SetStatusMessage("Dueling Blades is up to date!");
		GameStarterGUI.ShowLoginOptions(true);

	}

	/// <summary>
	/// Starts the enumerator returned by the delegate as a coroutine on this component, so update
	/// tasks holding this handler can schedule work.
	/// </summary>
	public void StartThreadedTask(ThreadedTask threadedFunction)
	{
		StartCoroutine(threadedFunction());
	}

	private void ConnectWithFacebook()
	{
		facebookConnect.LoadUserInfo();
	}
	
	/// <summary>
	/// Completes Facebook login and starts the server connection. A token already stored by
	/// OnFacebookSuccessLogin is kept. Otherwise the test token is used with TestFacebookLogin in
	/// the editor, and the SDK token in every other case.
	/// </summary>
	private void OnReceivedUserInfo(string emptyString)
	{
		isConnecting = false;
		Debug.Log("MobileGameStarter#OnReceivedUserInfo");
		if (accessToken == string.Empty)
		{
			accessToken = TestFacebookLogin && (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) ? TestFacebookAccessToken : facebookConnect.GetFacebookAccessToken();
		}
		// The test user id is used whenever TestFacebookLogin is set, even outside the editor.
		platformService.UserId = TestFacebookLogin ? TestFacebookUserId.ToString() : facebookConnect.GetUserID().ToString();
		PlatformService.platformType = PlatformType.FACEBOOK;
		// facebookAccessToken carries each platform's credential: the Facebook token here, the
		// device password for Android and the OpenUDID for Game Center.
		platformService.facebookAccessToken = accessToken;
		Debug.Log("Attempting to start connection with info id: " + platformService.UserId + " type:" + PlatformService.platformType);

		SetStatusMessage("Successfully Logged Into Facebook! Connecting to server...");
		GameConnection.StartGameConnection();
	}

	/// <summary>
	/// Ignored while a login is in progress. The test path skips the SDK and leaves the login
	/// buttons visible. Otherwise an existing session goes straight to loading user info, and a new
	/// one starts the SDK login.
	/// </summary>
	private void OnFacebookPlay()
	{
		if (!isConnecting)
		{
			isConnecting = true;
			
			if (TestFacebookLogin)
			{
				OnReceivedUserInfo(string.Empty);
			}
			else
			{
				GameStarterGUI.ShowLoginOptions(false);
				var isLoggedIn = facebookConnect.IsLoggedIn();
				
				SetStatusMessage("Connecting To Facebook...");

				Debug.Log("Is logged in called!: " + isLoggedIn);
				if (isLoggedIn)
				{
					ConnectWithFacebook();
				}
				else
				{
					// Marks the login as pending before calling Login, so OnApplicationPause
					// checks the outcome when the app resumes.
					loginState = LoginState.FB_LOGIN_ATTEMPT;
					facebookConnect.Login();
				}
				Debug.Log(" ==== End of on fb play ==== ");
			}
		}
	}

	/// <summary>
	/// GameCenterEnabled is checked before isConnecting, so the disabled error can appear even
	/// during a login; the first use asks for confirmation through GameCenterPlayOption.
	/// </summary>
	private void OnGameCenterPlay()
	{
		if (!GameCenterEnabled)
		{
			popupService.DisplayError("Login with Game Center is currently disabled...");
		}
		else
		{
			if (!isConnecting)
			{
				if (PlayerPrefs.HasKey(WARNING_GAMECENTER_SHOWN))
				{
					ConnectToGameCenter();
				}
				else
				{
					popupService.DisplayConfirmation("Logging in with Game Center locks your character to this device! Are you sure you want to continue?", 
		                            new GameCenterPlayOption(this));
				}
			}
		}
	}
	
	
	/// <summary>
	/// Unlike the Facebook and Game Center handlers, this does not check isConnecting; the first
	/// use asks for confirmation through AndroidPlayOption.
	/// </summary>
	private void OnLoginWithAndroidDevice()
	{
		if (PlayerPrefs.HasKey(WARNING_ANDROID_LOGIN_SHOWN))
		{
			ConnectWithAndroidDevice();		
		}
		else
		{
			popupService.DisplayConfirmation("This login option locks your character to this device! If you uninstall, you will lose your character! Are you sure you want to continue?", 
		                           	new AndroidPlayOption(this));
		}
	}
	
	private void ConnectWithAndroidDevice()
	{
		GameStarterGUI.ShowLoginOptions(false);
		SetStatusMessage("Logging in with android device...");
		isConnecting = true;

		// The password is generated once and kept in PlayerPrefs, so later logins send the same
		// value.
		if (!PlayerPrefs.HasKey(DUELING_BLADES_ANDROID_PASSWORD))
		{
			PlayerPrefs.SetString(DUELING_BLADES_ANDROID_PASSWORD, CreateDevicePassword().ToString());
		}

		// The device's unique identifier serves as both user name and user id.
		platformService.UserName = SystemInfo.deviceUniqueIdentifier;
		platformService.UserId = SystemInfo.deviceUniqueIdentifier;
		PlatformService.platformType = PlatformType.ANDROID;
		platformService.facebookAccessToken = PlayerPrefs.GetString(DUELING_BLADES_ANDROID_PASSWORD);
		
		Debug.Log("Attempting to start connection with info id: " + platformService.UserId + " type:" + PlatformService.platformType);
		SetStatusMessage("Connecting to server...");

		GameConnection.StartGameConnection();
	}

	/// <summary>
	/// Returns a 10-digit number from 1,000,000,000 to 1,999,999,999. Four random bytes form a
	/// uint, and its remainder mod 1,000,000,000 is added to the base: 3,000,000,005 gives
	/// remainder 5 and the result 1,000,000,005. The sum stays below int.MaxValue, so it cannot
	/// overflow.
	/// </summary>
	private static int CreateDevicePassword()
	{
		var bytes = new byte[4];
		using (var rng = new RNGCryptoServiceProvider())
		{
			rng.GetBytes(bytes);
		}
		return 1000000000 + (int)(BitConverter.ToUInt32(bytes, 0) % 1000000000u);
	}

	private void ConnectToGameCenter()
	{
		GameStarterGUI.ShowLoginOptions(false);
		SetStatusMessage("Logging in with Game Center...");
		isConnecting = true;
		gameCenterLoginStartTime = Time.realtimeSinceStartup;
		gameCenterConnect.Login(OnGameCenterLoggedIn);
		// OnGameCenterLoggedIn acts only while loginState is GC_LOGIN_ATTEMPT, so the result must
		// arrive after this line to be handled.
		loginState = LoginState.GC_LOGIN_ATTEMPT;

	}

	/// <summary>
	/// Results that arrive when no Game Center attempt is pending are ignored. On success the Game
	/// Center player id serves as both user name and id, with the OpenUDID as the credential.
	/// </summary>
	private void OnGameCenterLoggedIn(bool success)
	{
		if (loginState == LoginState.GC_LOGIN_ATTEMPT)
		{
			isConnecting = false;
			if (success)
			{
				platformService.UserName = gameCenterConnect.GetUserID();
				platformService.UserId = gameCenterConnect.GetUserID();
				PlatformService.platformType = PlatformType.GAMECENTER;
				platformService.facebookAccessToken = gameCenterConnect.GetOpenUDID();
				Debug.Log("Attempting to start connection with info id: " + platformService.UserId + " type:" + PlatformService.platformType);
				SetStatusMessage("Successfully logged into Game Center! Connecting to server...");

				GameConnection.StartGameConnection();
			}
			else
			{
				// A failure within DISABLE_FAILED_GAMCENTER_LOGIN_TIME counts as Game Center being
				// disabled. Failing 0.2 s after the request shows the disabled popup; failing
				// after 3 s only asks the player to retry.
				var gameCenterDisabled = Time.realtimeSinceStartup - gameCenterLoginStartTime < DISABLE_FAILED_GAMCENTER_LOGIN_TIME;
				Debug.LogError("Failed to login with game center?! GameCenterDisabled?" + gameCenterDisabled);
				if (gameCenterDisabled)
				{
					SetStatusMessage("Your Game Center is currently DISABLED!");
					popupService.DisplayError("Your Game Center is currently DISABLED! Please manually log into your Game Center account in the Game Center App");
				}
				else
				{
					SetStatusMessage("You failed to login to Game Center. Please try again...");
				}
				GameStarterGUI.ShowLoginOptions(true);
			}
			// Reset after either outcome, so a later duplicate callback is ignored.
			loginState = LoginState.NO_ATTEMPT;
		}

	}
	
	/// <summary>
	/// Stores the token so OnReceivedUserInfo uses it instead of asking the SDK; the field is not
	/// cleared afterwards, so the token stays for later logins in this session.
	/// </summary>
	private void OnFacebookSuccessLogin(string accessToken)
	{
		Debug.Log("Success login with facebook!");
		this.accessToken = accessToken;
		ConnectWithFacebook();
	}
	
	/// <summary>
	/// Resets loginState as well, so the resume check no longer fires.
	/// </summary>
	private void OnRequireFacebookLogin(string msg)
	{
		Debug.Log("Failed to login with fb");
		SetStatusMessage("Failed to login and obtain Facebook Permissions! Please try again.");
		isConnecting = false;
		loginState = LoginState.NO_ATTEMPT;
		GameStarterGUI.ShowLoginOptions(true);
	}
	
	/// <summary>
	/// Unlike OnRequireFacebookLogin, this leaves loginState unchanged, so a pending
	/// FB_LOGIN_ATTEMPT still triggers the resume check.
	/// </summary>
	private void OnFacebookLoginError(string errorMsg)
	{
		isConnecting = false;
		Debug.Log("Error logging into facebook: " + errorMsg);
		SetStatusMessage("Failed to connect to facebook, Please try again!");
		GameStarterGUI.ShowLoginOptions(true);
	}

	enum LoginState
	{
		/// <summary>
		/// The default value, which loginState holds until a login starts.
		/// </summary>
		NO_ATTEMPT,
		FB_LOGIN_ATTEMPT,
		GC_LOGIN_ATTEMPT
	}

}
