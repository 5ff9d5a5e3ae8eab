/*
 * Drives the NGUI version of the main-menu top bar and its class-choice window. Start takes the
 * active player, hooks button clicks through UIEventListener, maps each serialized class group by
 * its PlayerClass, and paints the bar once. After that, Update repaints it about every 0.1 seconds
 * of frame time. A class click sends a switch request only for an owned class other than the
 * current one. A ClassChangeHandler carries the clicked button and class into the server callback,
 * which updates PlayerService and moves the selection marker, or shows an error. The getters fall
 * back to defaultText while there is no player.
 */
using UnityEngine;
using System;
using System.Collections;

using System.Collections.Generic;

using CalvoTra.DuelingBlades.Player;

using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Network.ResponseService;
using CalvoTra.Duelingblades.Network;

using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Player.Items;

using CalvoTra.UnityCommons.Util;


public class MenuTopNGUI : MonoBehaviour {

    private static readonly string ERROR_SAVING_CLASS_MSG = "Server Error: Failed updating your selected class. Please try leaving the inn again...";
	
	/// <summary>
	/// Placeholder texts and experience percentage shown while no active player is set.
	/// </summary>
	[System.Serializable]
	public class DefaultTextInfo
	{
        public string Name = "MyLongName";
        public string Bp = "696969";
        public string Exp = "36%";
        public string Ap = "97";
        public string Gold = "1343";
        public string FbCredits = "100";
        public string Level = "35";
        public string ClassName = "Novice";
        public int ExpPerc = 39;
	}
	
    /// <summary>
    /// Service references are read from the injector once, when the component is created.
    /// </summary>
    private ItemEffectsService itemEffectsService =  DuelingBladesInjector.ItemEffectsService;
    private CharactersDataContainer charactersDataContainer = DuelingBladesInjector.CharactersDataContainer;
    private PopupService popupService = DuelingBladesInjector.PopupService;
    private IServerConnectionService serverConnectionService = DuelingBladesInjector.IServerConnectionService;
    private PlayerService playerService = DuelingBladesInjector.PlayerService;

	/// <summary>
	/// Sprite names in the atlas of spriteStar. The plain star shows with no XP bonus, x2 for a
	/// multiplier of 2, and x3 for any other multiplier.
	/// </summary>
	private static readonly string STAR_NAME_SPRITE = "img_topbar_star";
	private static readonly string STAR_NAME_2X_SPRITE = "icon_star_x2";
	private static readonly string STAR_NAME_3X_SPRITE = "icon_star_x3";
	
	public TopMenuBar topMenuBar;
    public DefaultTextInfo defaultText;

    private GamePlayer player;

    private int maxAp;
    private int msUntilRefillAp;
	
	bool isWaitingOnServerResponse = false;
	
	public ChooseClassWindow chooseClassWindow;
	/// <summary>
	/// Each class listed here must have a matching group in
	/// chooseClassWindow.UnlockableClassGroups, or the dictionary lookup in
	/// DisplayChooseClassWindow throws KeyNotFoundException.
	/// </summary>
	private readonly PlayerClass[] unlockableClasses = new PlayerClass[] { 
			PlayerClass.THIEF, PlayerClass.WARRIOR, PlayerClass.KNIGHT, 
			PlayerClass.SAMURAI, PlayerClass.ROGUE, PlayerClass.NINJA };

    /// <summary>
    /// Filled by SetupClassChangeWindow. If two groups share a PlayerClass, the later one wins.
    /// </summary>
    private readonly Dictionary<PlayerClass, UnlockableClassGroup> unlockedClassGroups = new Dictionary<PlayerClass, UnlockableClassGroup>();
	
	private bool isClassDropdownInitialized = false;

	/// <summary>
	/// fTimer accumulates frame time until it reaches fUpdateInterval in seconds, which triggers a
	/// repaint.
	/// </summary>
	private float fUpdateInterval = 0.1f;
	private float fTimer;	
	
	/// <summary>
	/// Starts empty, so the first UpdateTopMenuBar call always sets the star sprite, because every
	/// star name is non-empty.
	/// </summary>
	private string lastSpriteName = string.Empty;

    /// <summary>
    /// Both window setup methods need topMenuBar and chooseClassWindow assigned in the inspector
    /// before Start runs, since they dereference them straight away.
    /// </summary>
    void Start () {
        if (charactersDataContainer != null) {
            player = charactersDataContainer.ActivePlayer;
        }

        maxAp = 99;
        msUntilRefillAp = 20;
		
		SetButtonEventHooks();
		SetupClassChangeWindow();

        UpdateTopMenuBar();
		StartCoroutine(DelayedInitClassList());
    }

	/// <summary>
	/// Maps each group by class and hooks its button to OnClick_SelectClass. Each class button's
	/// GameObject name, including the Novice button's, must end in "_" followed by a PlayerClass
	/// member name for GetObjectPlayerclass to parse it.
	/// </summary>
	private void SetupClassChangeWindow() {
		foreach (UnlockableClassGroup unlockableClassGroup in chooseClassWindow.UnlockableClassGroups) {
			unlockedClassGroups[unlockableClassGroup.PlayerClass] = unlockableClassGroup;
			
			UIEventListener.Get(unlockableClassGroup.ClassButton).onClick += OnClick_SelectClass;
		}
		
		UIEventListener.Get(chooseClassWindow.NoviceButton).onClick += OnClick_SelectClass;
		
		UIEventListener.Get(topMenuBar.btnPlayerClass.gameObject).onClick += OnClick_ShowClassWindow;
		
		UIEventListener.Get(chooseClassWindow.CloseClassWindowButton.gameObject).onClick += OnClick_CloseClassWindow;
	}
	
	/// <summary>
	/// Removes the three add-button handlers hooked in SetButtonEventHooks. When the referenced UI
	/// objects are already gone, the resulting exception is caught and only logged as a warning.
	/// </summary>
	void OnDestroy() {		
		try {
			UIEventListener.Get(topMenuBar.btnAddCoin.gameObject).onClick -= this.OnClick_AddCoin;
			UIEventListener.Get(topMenuBar.btnAddEnergy.gameObject).onClick -= this.OnClick_AddEnergy;		
			UIEventListener.Get(topMenuBar.btnAddDiamond.gameObject).onClick -= this.OnClick_AddDiamond;
		} catch (System.Exception){
			Debug.LogWarning("Failed to remove callbacks on UI.. Probably closing application.");
		}
	}

	/// <summary>
	/// Sets the flag only after the first frame has finished rendering.
	/// </summary>
	IEnumerator DelayedInitClassList() {
		yield return new WaitForEndOfFrame();
		
		isClassDropdownInitialized = true;
	}

    public void Update()
    {
        // Subtracting the interval instead of resetting to zero keeps the overshoot. For example,
        // 0.13 becomes 0.03, so the next repaint comes sooner. At most one repaint happens per
        // frame.
        fTimer += Time.deltaTime;
        if(fTimer >= fUpdateInterval)
        {
            fTimer = fTimer - fUpdateInterval;
            UpdateTopMenuBar();
        }
    }

    private void UpdateTopMenuBar()
    {
        topMenuBar.lblPlayerName.text = getName();
        topMenuBar.lblLevel.text = getLevel();
		
		// The sprite is reassigned only when the name changes, not on every repaint.
		string spriteName = getStarSprite();
		if (!spriteName.Equals(lastSpriteName)) {
        	NGuiUtil.UpdateSpriteImage(topMenuBar.spriteStar, spriteName);
			lastSpriteName = spriteName;
			
			Debug.Log("Star Sprite Updated");
		}

        topMenuBar.lblLevelBoostClock.text = getExpBonusTimeRemaining();
        topMenuBar.lblEnergy.text = getAP();
        topMenuBar.lblCoin.text = getGold();
        topMenuBar.lblDiamond.text = getDiamonds();
        topMenuBar.lblPlayerClass.text = getClass();

        // fillAmount runs from 0 to 1, so an experience percentage of 39 fills 0.39 of the bar.
        topMenuBar.fillLevelBar.fillAmount = getExpPerc() / 100.0f;
    }

	/// <summary>
	/// The class button gets OnClick_ClassChange here in addition to the handler added in
	/// SetupClassChangeWindow.
	/// </summary>
	private void SetButtonEventHooks() {		
		UIEventListener.Get(topMenuBar.btnAddCoin.gameObject).onClick += this.OnClick_AddCoin;
		UIEventListener.Get(topMenuBar.btnAddEnergy.gameObject).onClick += this.OnClick_AddEnergy;
		UIEventListener.Get(topMenuBar.btnAddDiamond.gameObject).onClick += this.OnClick_AddDiamond;
		
		UIEventListener.Get(topMenuBar.btnPlayerClass.gameObject).onClick += this.OnClick_ClassChange;
	}	

    private void OnClick_ClassChange(GameObject go) {
        DisplayChooseClassWindow();
    }

    public void OnClick_AddCoin(GameObject go)
    {
        popupService.DisplayBuyGold();
    }

    public void OnClick_AddEnergy(GameObject go)
    {
        popupService.DisplayNeedAp();
    }

    public void OnClick_AddDiamond(GameObject go)
    {
        popupService.DisplayBuyDiamond("MAIN_MENU");
    }

    public void OnClick_Options(GameObject go)
    {
    }

    private string getName() { 
        return player == null ? defaultText.Name : player.PlayerCommonData.Name;
    }
	
	private string getLevel() {
		return player == null ? defaultText.Level : "" + player.PlayerCommonData.Level;
	}
	
	/// <summary>
	/// Returns the plain star with no player. Otherwise it asks the item effects service for the XP
	/// bonus effect, where NULL_EFFECT means none is active.
	/// </summary>
	private string getStarSprite() {
		if (player == null) {
			return STAR_NAME_SPRITE;
		}
		
		ItemEffect xpBonusEffect = itemEffectsService.GetItemEffect(ItemType.XP_BONUS);
		
		string xpStarImageName = STAR_NAME_SPRITE;	
		if (xpBonusEffect != ItemEffect.NULL_EFFECT) {
			XpBonusItemTemplate xpBonusItemTemplate = (XpBonusItemTemplate) xpBonusEffect.ItemTemplate;
			xpStarImageName = xpBonusItemTemplate.Multiplier == 2 ? STAR_NAME_2X_SPRITE : STAR_NAME_3X_SPRITE;
		}
		
		return xpStarImageName;
	}
	
	/// <summary>
	/// Formats the remaining XP-bonus time as total hours, then two-digit minutes. For example, 1
	/// day 3 hours 5 minutes gives "27:05". The result is empty with no player, no bonus, or an end
	/// time already passed.
	/// </summary>
	private string getExpBonusTimeRemaining()
    {
		if (player == null) { return string.Empty; }
		
		string result = string.Empty;		
		
		ItemEffect xpBonusEffect = itemEffectsService.GetItemEffect(ItemType.XP_BONUS);		
		
		if (xpBonusEffect != ItemEffect.NULL_EFFECT) {
			TimeSpan timeSpan = xpBonusEffect.EndTime - DateTime.UtcNow;			
			if(timeSpan.TotalMinutes >= 0)
            {
				result = (timeSpan.Days * 24 + timeSpan.Hours) + ":" + timeSpan.Minutes.ToString("D2");
			}
		}
		
		return result;		
    }

    private string getAP() {
		return player == null ? defaultText.Ap : "" + player.PlayerCommonData.Ap;
    }

    private string getGold() {
        return player == null ? defaultText.Gold : "" + player.PlayerCommonData.Gold;
    }

    public string getDiamonds()
    {
        // Shows "--" instead of a placeholder from defaultText when there is no player.
        return player == null ? "--" : "" + player.PlayerCommonData.Diamonds;
    }

    private string getBP() {
        return player == null ? defaultText.Bp : "" + player.PlayerCommonData.Bp;
    }


    /// <summary>
    /// The percentage is cast to byte and later divided by 100 for the fill amount.
    /// </summary>
    private byte getExpPerc()
    {
        return (byte)(player == null ? defaultText.ExpPerc : player.PlayerCommonData.Exp.Percent);
    }

    private string getClass() {
		return player == null ? defaultText.ClassName : PlayerClassUtil.GetDisplayedName(player.PlayerCommonData.PlayerClassTemplate.PlayerClass);		
    }

    private void OnClick_ShowClassWindow(GameObject go) {
        DisplayChooseClassWindow();
    }

	private void OnClick_CloseClassWindow(GameObject go) {
		// Hides the whole window tree by deactivating its root recursively.
		chooseClassWindow.ClassChangeBaseObject.SetActiveRecursively(false);
	}

    /// <summary>
    /// Assumes an active player is set, since it reads player data without a null check. A click on
    /// the current class, or on a class not owned, sends nothing to the server.
    /// </summary>
    private void OnClick_SelectClass(GameObject go) {
        PlayerClass selectedPlayerClass = GetObjectPlayerclass(go.name);
		
        if (player.PlayerCommonData.PlayerClassTemplate.PlayerClass != selectedPlayerClass && player.PlayerCommonData.OwnedClasses.Contains(selectedPlayerClass)) {
			
			serverConnectionService.SwitchClass(selectedPlayerClass, new ClassChangeHandler(go, this, selectedPlayerClass).OnSwitchClass);
		}		
    }
	
	/// <summary>
	/// Takes the text after the last underscore and parses it as a PlayerClass, ignoring case. For
	/// example, "btn_class_ninja" gives NINJA. A name with no underscore is parsed whole, and a
	/// non-member name makes Enum.Parse throw ArgumentException.
	/// </summary>
	private PlayerClass GetObjectPlayerclass(string gameObjectName) {
		string[] items = gameObjectName.Split('_');
		
		string classStr = items[items.Length - 1];
		PlayerClass selectedPlayerClass = (PlayerClass) Enum.Parse(typeof(PlayerClass), classStr, true);
		return selectedPlayerClass;		
	}
	
	/// <summary>
	/// Shows the window, then tints each of the six unlockable classes as unlocked or locked by
	/// ownership. The selection marker moves to the current class's button, or to the Novice button
	/// when the player is still a novice.
	/// </summary>
	private void DisplayChooseClassWindow() {
		Debug.Log("======= SHOWING THE CLASS WINDOW ===");
		chooseClassWindow.ClassChangeBaseObject.SetActiveRecursively(true);
	
		foreach(PlayerClass unlockedClass in unlockableClasses)
		{
			UnlockableClassGroup unlockableClassGroup = unlockedClassGroups[unlockedClass];
			
			// An owned class gets the unlocked tint on its image and label, and its lock icon is
			// hidden.
			if (player.PlayerCommonData.OwnedClasses.Contains(unlockableClassGroup.PlayerClass)) {
				SetupForActiveDisplay(unlockableClassGroup);
			}
			else {
				SetupForLockedDisplay(unlockableClassGroup);
			}
			
			if (player.PlayerCommonData.PlayerClassTemplate.PlayerClass == unlockableClassGroup.PlayerClass) {
				SetSelectedObject(unlockableClassGroup.ClassButton.gameObject);
			}
		}
		
		if (player.PlayerCommonData.PlayerClassTemplate.PlayerClass == PlayerClass.NOVICE) {
			SetSelectedObject(chooseClassWindow.NoviceButton.gameObject);
		}
	}
	
	/// <summary>
	/// Moves the marker to the button's world position, so both must share the same coordinate
	/// space to line up.
	/// </summary>
	private void SetSelectedObject(GameObject selectClassButtonObject) {
		chooseClassWindow.SelectedSprite.transform.position = selectClassButtonObject.transform.position;
	}
	
	private void SetupForActiveDisplay(UnlockableClassGroup unlockableClassGroup) {
		unlockableClassGroup.ClassImage.color = chooseClassWindow.UnlockedColorTint;
		unlockableClassGroup.ClassLabel.color = chooseClassWindow.UnlockedColorTint;
		
		unlockableClassGroup.LockedImage.SetActiveRecursively(false);
	}

	/// <summary>
	/// Applies the locked tint to the class image and label.
	/// </summary>
	private void SetupForLockedDisplay(UnlockableClassGroup unlockableClassGroup) {
		unlockableClassGroup.ClassImage.color = chooseClassWindow.LockedColorTint;
		unlockableClassGroup.ClassLabel.color = chooseClassWindow.LockedColorTint;
	}

	#region classchangehandler
	/// <summary>
	/// Carries the clicked button and requested class into the asynchronous server callback, so
	/// each request resolves against its own selection.
	/// </summary>
	private class ClassChangeHandler {
		private readonly GameObject parentSelectedObject;
		private readonly MenuTopNGUI menuGUI;
		private readonly PlayerClass selectedPlayerClass;
		
		public ClassChangeHandler(GameObject parentSelectedObject, MenuTopNGUI menuGUI, PlayerClass selectedPlayerClass) {
			this.parentSelectedObject = parentSelectedObject;
			this.menuGUI = menuGUI;
			this.selectedPlayerClass = selectedPlayerClass;
		}
		
		/// <summary>
		/// On SUCCESS, records the new class through PlayerService and moves the marker to the
		/// clicked button. Any other result shows an error popup and leaves the current selection
		/// unchanged.
		/// </summary>
		internal void OnSwitchClass(ResponseResult responseResult) {
			if (responseResult == ResponseResult.SUCCESS) 
			{	
				menuGUI.playerService.SetActiveClass(selectedPlayerClass);
				menuGUI.SetSelectedObject(parentSelectedObject);
			}
			else {
				menuGUI.popupService.DisplayError("An error occured switching class, please try again.");
			}
		}
	}
	#endregion
	
	#region ui_elements
	/// <summary>
	/// Scene references for the bar's widgets, assigned in the inspector and dereferenced without
	/// null checks.
	/// </summary>
	[System.Serializable]
	public class TopMenuBar {
		public UIFilledSprite fillLevelBar;
		public UISprite spriteStar;
		public UILabel lblLevelBoostClock;
		public UILabel lblLevel;
		public UILabel lblEnergy;
		public UIButton btnAddEnergy;
		public UILabel lblPlayerName;
		public UILabel lblCoin;
		public UIButton btnAddCoin;
		public UILabel lblDiamond;
		public UIButton btnAddDiamond;
		public UIButton btnOptions;
		public UILabel lblPlayerClass;
		public UIButton btnPlayerClass;
	}

	/// <summary>
	/// Root, buttons, class groups, selection marker and the two tints of the class-choice window,
	/// all set in the inspector.
	/// </summary>
	[System.Serializable]
	public class ChooseClassWindow {
		public UIButton CloseClassWindowButton;
		public GameObject ClassChangeBaseObject;
		public GameObject NoviceButton;
		public UnlockableClassGroup[] UnlockableClassGroups;
		public GameObject SelectedSprite;
		
		public Color UnlockedColorTint;
		public Color LockedColorTint;
	}
	
	/// <summary>
	/// One class entry in the window. PlayerClass is its lookup key, and ClassButton's name must
	/// end with that class name.
	/// </summary>
	[System.Serializable]
	public class UnlockableClassGroup {
		public PlayerClass PlayerClass;
		
		public UISprite ClassImage;
		public UILabel ClassLabel;
		public GameObject ClassButton;
		public GameObject LockedImage;
	}
	#endregion
}
