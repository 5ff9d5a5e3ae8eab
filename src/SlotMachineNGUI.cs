/*
 * Runs the slot machine screen. Settings from the service fill the window. A spin starts only
 * after the service accepts payment. While spinning, the displayed sprite is swapped on an
 * interval that keeps growing until the server result has arrived, the minimum spin time has
 * passed and the interval exceeds a threshold. Then the reward is shown. The spin state
 * (isSpinning, receivedSpinResult, startSpinTime, currentSpinSpeed, currentVelocity,
 * lastChangeTime) is shared by StartSpin, Update, OnReceivedSpinResult and CleanupSpin.
 * OnReceivedSpinSettings must come before any spin, since shuffling and price labels read the
 * stored settings. Exit is refused while a spin runs.
 */
using System;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.SlotMachine;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.Duelingblades.Rewards;
using CalvoTra.UnityCommons.Util;
using UnityEngine;
using Random = UnityEngine.Random;

public class SlotMachineNGUI : SlotMachineGUI
{
	
    #region Private Fields
    
    /// <summary>
    /// Win streak type labels. "PvP" is shown for BattleType.NORMAL and "NPC" for every other type.
    /// </summary>
    private const string WIN_STREAK_PVP = "PvP";
    private const string WIN_STREAK_NPC = "NPC";
    
    /// <summary>
    /// In seconds, the tick interval must exceed this before a spin may stop.
    /// </summary>
    private const float StopSpinSpeed = 0.4F;
    /// <summary>
    /// The interval that SmoothDamp moves toward, also passed as its maximum rate. Being above
    /// StopSpinSpeed, it makes the stop threshold reachable.
    /// </summary>
    private const float TargetSlowDownSpeed = 0.55F;
    /// <summary>
    /// The win streak that fills the drop chance slider. A streak of 10 gives 10 / 50 = 0.2.
    /// </summary>
    private const float MaxWinStreak = 50F;
    /// <summary>
    /// Seconds between polls of the player's diamond count.
    /// </summary>
    private const float DiamondUpdateFrequency = 0.25F;
    
    #endregion
    
    #region WIN ICONS

    /// <summary>
    /// Serializable so Unity can store these references in the inspector. Equipment sprites come
    /// from the gender atlases, weapons from the weapons atlas and generic rewards from
    /// AtlasSlotMachine.
    /// </summary>
    [Serializable]
    public class IconAtlasContainer
    {
        public UIAtlas AtlasInventoryFemale;
        public UIAtlas AtlasInventoryMale;
        public UIAtlas AtlasInventoryWeapons;
        public UIAtlas AtlasSlotMachine;
    }
	
	[Serializable]
	public class SpinFrameContainer
	{
		public GameObject SpinRoot;
		
        public UILabel lblWonItemName;
        public UILabel lblItemStats;
       
       public UIButton btnExit;
       public UIButton btnSpin;
        public UIButton btnUberSpin;
	
        public UISprite spriteWonItem;
		public List<UISprite> spriteDropPlaceholders;
		
        public UISlider sliderDropChance;
        
        public List<GameObject> UberSpinObjects;
        public List<GameObject> NormalSpinObjects;
        public List<GameObject> WinObjects;
        
        public UILabel lblWinStreak;
        public UILabel lblUberSpinPrice;
        public UILabel lblSpinPrice;

        public UILabel lblFreeNormalSpin;
        public UILabel lblCostNormalSpin;
        public UILabel lblCostXDisplay;
        
        public UILabel lblDiamondsDisplay;
        public UILabel lblWinStreakType;
        
        public GameObject imgSpinDiamond;

        public GameObject SpinLightsPrefab;
        public GameObject YouWinPopupText;
	}
	
	/// <summary>
	/// Sprite names in AtlasSlotMachine. They are used both for the final generic reward and as the
	/// shuffle pool during a spin.
	/// </summary>
	[Serializable]
    public class GenericWinItemIcons
    {
        public string ApRewardIconName;
        public string DiamondRewardIconName;
        public string GoldRewardIconName;
        public string SlotMachineSpinRewardIconName;
    }
    #endregion
    
    #region Public Fields
	
    public IconAtlasContainer AtlasContainer;
    public SpinFrameContainer SpinFrame;
    public GenericWinItemIcons WinItemImages;
    public AudioSource RewardTickAudioSource;
    
    #endregion
    
    #region Private Fields

    /// <summary>
    /// Read by the shuffle, the drop placeholders and the spin price labels, so spinning before
    /// settings arrive would use null.
    /// </summary>
    private SlotMachineSettings currentSlotMachineSettings;

    /// <summary>
    /// Set when the server result arrives; the reels keep spinning until it has arrived and the
    /// minimum spin time has passed.
    /// </summary>
    private bool receivedSpinResult;
    private bool isSpinning;
    /// <summary>
    /// Time.time when the spin began. It is compared with MinSpinTimeSeconds.
    /// </summary>
    private float startSpinTime;

    private SlotMachineSpinResultType result;
    /// <summary>
    /// Stored until DisplayResult reads it, which happens only once a tick confirms the stop
    /// conditions.
    /// </summary>
    private PlayerReward reward;

    /// <summary>
    /// Seconds since the last sprite swap. A swap happens once this reaches currentSpinSpeed.
    /// </summary>
    private float lastChangeTime;
    /// <summary>
    /// Built in Start in the order AP, diamond, gold, spins. An index past the end wraps to the
    /// first entry.
    /// </summary>
    private List<string> RewardIconNames;
    /// <summary>
    /// SmoothDamp velocity, carried between calls by ref and zeroed at each spin start.
    /// </summary>
    private float currentVelocity;
    /// <summary>
    /// Current seconds between sprite swaps. It starts at SpinSpeed and grows during a spin.
    /// </summary>
    private float currentSpinSpeed;

    /// <summary>
    /// After an epic sprite, the next swap is always generic, so two epic sprites never appear in a
    /// row.
    /// </summary>
    private bool showedEpicRewardLast;
    /// <summary>
    /// Kept so ExitSlotMachine can destroy the "you win" text created by the last result.
    /// </summary>
    private GameObject cachedYouWinText;

    /// <summary>
    /// Last diamond count written to the label. The label is rewritten only when the count differs.
    /// </summary>
    private int lastDiamondCount;
    private float lastDiamondCheckdDifference;

    /// <summary>
    /// Resolved from the injector when the component is constructed.
    /// </summary>
    private CharactersDataContainer charactersDataContainer = DuelingBladesInjector.CharactersDataContainer;
    private ItemTemplateData itemTemplateData = DuelingBladesInjector.ItemTemplateData;
    private IAppearanceTemplateData appearanceTemplateData = DuelingBladesInjector.IAppearanceTemplateData;
    private SlotMachineService slotMachineService = DuelingBladesInjector.SlotMachineService;
    private PopupService popupService = DuelingBladesInjector.PopupService;
    #endregion

    #region Unity Lifecycle
    /// <summary>
    /// The starting swap interval, in seconds.
    /// </summary>
    public float SpinSpeed = 0.25f;
    public float MinSpinTimeSeconds = 3f;
    /// <summary>
    /// The smoothing time given to SmoothDamp. A larger value makes the slowdown take more ticks.
    /// </summary>
    public float SmoothStopTime = 2f;
    private List<EquipableItemTemplate> GeneralEquipableItemTemplates = new List<EquipableItemTemplate>();

    private void Start()
    {
        // The icon list is built from inspector values here, so the shuffle depends on Start
        // having run.
        RewardIconNames = new List<string>() { WinItemImages.ApRewardIconName, WinItemImages.DiamondRewardIconName, WinItemImages.GoldRewardIconName, WinItemImages.SlotMachineSpinRewardIconName };
        RegisterButtons();
    }

    private void Update()
    {
        if (isSpinning)
        {
            UpdateSpinningState();
        }

        // Diamond polling and the Escape check run only while the spin window is shown.
        if (SpinFrame.SpinRoot.active)
        {
            // Frame time is accumulated so the label is checked at most about every 0.25 seconds,
            // not every frame.
            lastDiamondCheckdDifference += Time.deltaTime;
            if (lastDiamondCheckdDifference > DiamondUpdateFrequency)
            {
                lastDiamondCheckdDifference = 0;
                CheckDiamondUpdate();
            }
            CheckEscapeButtonHit();
        }
    }

    private void CheckEscapeButtonHit()
    {
        // Escape is ignored while a popup is displayed. ExitSlotMachine also refuses while
        // spinning.
        if (!popupService.IsDisplayingPopup()
            && Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("Escape/Back button hit. Exiting Slot Machine Logic");
            ExitSlotMachine();
        }
    }

    /// <summary>
    /// Performs at most one tick per frame. A tick happens after currentSpinSpeed seconds and
    /// either finishes the spin or swaps the sprite.
    /// </summary>
    private void UpdateSpinningState()
    {
        lastChangeTime += Time.deltaTime;
        if (lastChangeTime >= currentSpinSpeed)
        {
            Debug.Log("Current Spin Speed: " + currentSpinSpeed + " v " + StopSpinSpeed);
            // Example: starting at 0.25, the interval grows toward 0.55 and the first tick above
            // 0.4, once the result has arrived and the minimum time has passed, ends the spin.
            if (currentSpinSpeed > StopSpinSpeed
                && receivedSpinResult
                && Time.time - startSpinTime >= MinSpinTimeSeconds)
            {
                DisplayResult();
            }
            else
            {
                //randomly swap between epic rewards and generic rewards
                UISprite spriteWonItem = SpinFrame.spriteWonItem;
                // The current sprite name is passed in so the pick can step past it and the image
                // visibly changes.
                RandomRewardDisplay randomRewardDisplay = GenerateRandomRewardDisplay(spriteWonItem.spriteName);
                spriteWonItem.atlas = randomRewardDisplay.Atlas;
                spriteWonItem.spriteName = randomRewardDisplay.ItemName;
                Debug.Log("Item name sprite: " + randomRewardDisplay.ItemName);
            }

            // A new interval is computed after every tick, including the one that ends the spin.
            // StartSpin resets it before the next spin anyway.
            currentSpinSpeed = GetNewSpinSpeed();
            lastChangeTime = 0;
        }
    }

    private void CheckDiamondUpdate()
    {
        PlayerCommonData playerCommonData = charactersDataContainer.ActivePlayer.PlayerCommonData;
        // Diamonds can change elsewhere, for example through purchases, so the label follows the
        // player data by polling.
        if (lastDiamondCount != playerCommonData.Diamonds)
        {
            lastDiamondCount = playerCommonData.Diamonds;
            SpinFrame.lblDiamondsDisplay.text = charactersDataContainer.ActivePlayer.PlayerCommonData.Diamonds.ToString();
            SpinFrame.lblDiamondsDisplay.MarkAsChanged();
        }
    }

    private void RegisterButtons()
    {
        // Handlers are added with +=, so each Start call adds them once more.
        UIEventListener.Get(SpinFrame.btnSpin.gameObject).onClick += OnClickSpin;
        UIEventListener.Get(SpinFrame.btnUberSpin.gameObject).onClick += OnClickUberSpin;
        
        UIEventListener.Get(SpinFrame.btnExit.gameObject).onClick += OnClickExit;

    }
	#endregion
    
    #region Event Handlers

    private void OnClickSpin(GameObject gameObject)
    {
        // The isSpinning check keeps a second click from paying for another spin mid-animation.
        // SpinForReward returns false when the player cannot pay, so no spin starts.
        if (!isSpinning && slotMachineService.SpinForReward(false))
        {
            // Swaps the visible decorations between the normal and uber spin variants.
            SpinFrame.UberSpinObjects.ForEach(o => o.SetActiveRecursively(false));
            SpinFrame.NormalSpinObjects.ForEach(o => o.SetActiveRecursively(true));
            StartSpin();
      
        }
    }

    private void OnClickUberSpin(GameObject gameObject)
    {
        if (!isSpinning && slotMachineService.SpinForReward(true))
        {
            SpinFrame.UberSpinObjects.ForEach(o => o.SetActiveRecursively(true));
            SpinFrame.NormalSpinObjects.ForEach(o => o.SetActiveRecursively(false));
            StartSpin();
        }
    }

    /// <summary>
    /// Resets the timing state for a new spin. receivedSpinResult is not touched here; it relies on
    /// CleanupSpin having cleared it after the previous result, otherwise a leftover true would let
    /// the spin end before its own answer arrives.
    /// </summary>
    private void StartSpin()
    {
        Debug.Log("Start Spin Called!");
        
        RewardTickAudioSource.Play();
        
        currentSpinSpeed = SpinSpeed;
        currentVelocity = 0f;
        lastChangeTime = 0;
        startSpinTime = Time.time;
        // Hides the decorations left from the previous win and shows the shuffling sprite.
        SpinFrame.WinObjects.ForEach(o => o.SetActiveRecursively(false));
        SpinFrame.spriteWonItem.gameObject.SetActiveRecursively(true);
        isSpinning = true;
        Debug.Log("Current diamonds: " + charactersDataContainer.ActivePlayer.PlayerCommonData.Diamonds);
    }

    private void OnClickExit(GameObject gameObject)
    {
        ExitSlotMachine();
    }
    
    /// <summary>
    /// Does nothing while spinning, so the GUI is not destroyed with a result still pending.
    /// </summary>
    private void ExitSlotMachine()
    {
        if (!isSpinning)
        {
            slotMachineService.RequestExitSlotMachine();
            if (cachedYouWinText != null)
            {
                Destroy(cachedYouWinText);
            }
        }
    }
    #endregion
    
    #region Private Methods

    /// <summary>
    /// SmoothDamp moves the interval toward 0.55 seconds. The current interval is passed as its
    /// deltaTime, because one call happens per tick and a tick lasts that long. So the interval
    /// grows slowly at first, then faster, and the swaps slow down.
    /// </summary>
    private float GetNewSpinSpeed()
    {
        return Mathf.SmoothDamp(currentSpinSpeed, TargetSlowDownSpeed, ref currentVelocity, SmoothStopTime, TargetSlowDownSpeed, currentSpinSpeed);
    }

    /// <summary>
    /// About 80% of swaps show a generic icon and the rest show one of the epic items from the
    /// settings. A swap right after an epic one is always generic.
    /// </summary>
    private RandomRewardDisplay GenerateRandomRewardDisplay(string activeSpriteName)
    {
        // The upper bound is exclusive for ints, so the value is in 0..999999 and below 800000 for
        // 80% of draws.
        int randomEpicSpin = Random.Range(0, 1000000);
        RandomRewardDisplay returnValue = new RandomRewardDisplay();
        if (showedEpicRewardLast || randomEpicSpin < 800000)
        {
            showedEpicRewardLast = false;
            returnValue.Atlas = AtlasContainer.AtlasSlotMachine;
            int targetRewardIndex = Random.Range(0, RewardIconNames.Count);
            string itemName = RewardIconNames[targetRewardIndex];
            // If the pick matches the sprite already shown, the next entry is used instead. With 4
            // icons, a match at index 3 steps to 4, which equals Count, so it wraps to index 0.
            if (itemName == activeSpriteName)
            {
                if (++targetRewardIndex == RewardIconNames.Count)
                    returnValue.ItemName = RewardIconNames[0];
                else
                    returnValue.ItemName = RewardIconNames[targetRewardIndex];
            }
            else
            {
                returnValue.ItemName = itemName;
            }
        }
        else
        {
            showedEpicRewardLast = true;
            GetRandomEpicReward(ref returnValue, activeSpriteName);
        }

        return returnValue;
    }

    /// <summary>
    /// Fills the caller's struct through ref. It uses the same wrap-around rule as the generic
    /// pick, over the settings' appearance ids.
    /// </summary>
    private void GetRandomEpicReward(ref RandomRewardDisplay randomRewardDisplay, string activeSpriteName)
    {
        int epicRewardIndex = Random.Range(0, currentSlotMachineSettings.ItemApperanceIds.Length);
        int epicRewardId = currentSlotMachineSettings.ItemApperanceIds[epicRewardIndex];
        string itemName = appearanceTemplateData.AppearanceTemplateMap[epicRewardId].ElementName;
        // Names containing "weapon" use the weapons atlas. Any other name uses the atlas matching
        // the active player's gender.
        randomRewardDisplay.Atlas = itemName.Contains("weapon") ? AtlasContainer.AtlasInventoryWeapons : GetAtlasInventory();
        if (itemName == activeSpriteName)
        {
            if (++epicRewardIndex == currentSlotMachineSettings.ItemApperanceIds.Length)
                randomRewardDisplay.ItemName = appearanceTemplateData.AppearanceTemplateMap[currentSlotMachineSettings.ItemApperanceIds[0]].ElementName;
            else
                randomRewardDisplay.ItemName = appearanceTemplateData.AppearanceTemplateMap[currentSlotMachineSettings.ItemApperanceIds[epicRewardIndex]].ElementName;
        }
        else
        {
            randomRewardDisplay.ItemName = itemName;
        }
    }

    /// <summary>
    /// Ends the spin state. The price labels are refreshed because the spin may have used up the
    /// last free spin.
    /// </summary>
    private void CleanupSpin()
    {
        lastChangeTime = 0;
        receivedSpinResult = false;
        isSpinning = false;
        startSpinTime = 0;
        currentSpinSpeed = 0;
        UpdateSpinPrice();
    }
    
    private void UpdateSpinPrice()
    {
        // The diamond price appears only once both free counters are 0, which matches the order
        // SpinForReward uses: free spins, then player spins, then diamonds.
        if (currentSlotMachineSettings.FreeSpins == 0
            && charactersDataContainer.ActivePlayer.PlayerCommonData.SlotMachineSpins == 0)
        {
            SpinFrame.lblFreeNormalSpin.gameObject.SetActiveRecursively(false);
            SetCostSpinVisibility(true);
            SpinFrame.lblSpinPrice.text = currentSlotMachineSettings.SpinCost.ToString();
            SpinFrame.lblSpinPrice.MarkAsChanged();
        }
        else
        {
            SetCostSpinVisibility(false);
            SpinFrame.lblFreeNormalSpin.gameObject.SetActiveRecursively(true);
        }
    }

    private void SetCostSpinVisibility(bool visible)
    {
        SpinFrame.lblCostNormalSpin.gameObject.SetActiveRecursively(visible);
        SpinFrame.lblCostXDisplay.gameObject.SetActiveRecursively(visible);
        SpinFrame.lblSpinPrice.gameObject.SetActiveRecursively(visible);
        SpinFrame.imgSpinDiamond.SetActiveRecursively(visible);
    }

    #endregion
    
    /// <summary>
    /// ShowSpinWindow runs first, so the window and price labels are set up before the prices,
    /// streak and drop placeholders are filled.
    /// </summary>
    public override void OnReceivedSpinSettings(SlotMachineSettings slotMachineSettings)
    {
        Debug.Log("Recieved Spin Settings. " + slotMachineSettings.FreeSpins);
        currentSlotMachineSettings = slotMachineSettings;
        ShowSpinWindow();
        PopulateSpinWindowInfo();
    }

    /// <summary>
    /// Only records the answer. The reels stop and the reward appears later, when an Update tick
    /// finds every stop condition met.
    /// </summary>
    public override void OnReceivedSpinResult(SlotMachineSpinResultType result, PlayerReward reward)
    {
        receivedSpinResult = true;
        this.result = result;
        this.reward = reward;
        Debug.Log("Received Spin Result!");
    }

    /// <summary>
    /// Uses the reward received for the current spin; it is called only after the server has
    /// answered.
    /// </summary>
    private void DisplayResult()
    {
        // The lights and the "you win" text are created under SpinRoot. Only the text is kept for
        // destruction on exit.
        GameObject spinLightsInstance = (GameObject) Instantiate(SpinFrame.SpinLightsPrefab);
        cachedYouWinText = (GameObject) Instantiate(SpinFrame.YouWinPopupText);

        spinLightsInstance.transform.parent = SpinFrame.SpinRoot.transform;
        cachedYouWinText.transform.parent = SpinFrame.SpinRoot.transform;

        SpinFrame.WinObjects.ForEach(o => o.SetActiveRecursively(true));
        // The reward sprite is set before CleanupSpin, which clears the spinning flag so the next
        // tick no longer swaps the sprite.
        UpdateRewardSprite(SpinFrame.spriteWonItem, reward);
        CleanupSpin();
    }

    private void ShowSpinWindow()
    {
        SpinFrame.SpinRoot.SetActiveRecursively(true);
        SpinFrame.WinObjects.ForEach(o => o.SetActiveRecursively(false));
        SpinFrame.UberSpinObjects.ForEach(o => o.SetActiveRecursively(false));
        SpinFrame.spriteWonItem.gameObject.SetActiveRecursively(false);

        SetWinStreakLabel();

        // For example, a win streak of 25 sets the slider to 0.5.
        SpinFrame.sliderDropChance.sliderValue = currentSlotMachineSettings.CurrentWinStreak / MaxWinStreak;
        UpdateSpinPrice();
    }

    private void SetWinStreakLabel()
    {
        BattleType battleType = charactersDataContainer.ActivePlayer.BattleInfo.BattleField.BattleType;
        SpinFrame.lblWinStreakType.text = battleType == BattleType.NORMAL ? WIN_STREAK_PVP : WIN_STREAK_NPC;
    }

    private void PopulateSpinWindowInfo()
    {
        SpinFrame.lblUberSpinPrice.text = currentSlotMachineSettings.UberSpinCost.ToString();
        SpinFrame.lblWinStreak.text = currentSlotMachineSettings.CurrentWinStreak.ToString();
        // Fills up to three drop placeholders. With 2 appearance ids, slots 0 and 1 are shown and
        // slot 2 is hidden. The list must hold at least three sprites.
        for (int i = 0; i < 3; ++i)
        {
            UISprite spritePlaceHolder = SpinFrame.spriteDropPlaceholders[i];
            if (currentSlotMachineSettings.ItemApperanceIds.Length > i)
            {
                UpdateEpicItemSprite(spritePlaceHolder, i);
            }
            else
            {
                spritePlaceHolder.gameObject.SetActiveRecursively(false);
            }
        }
    }

    private void UpdateEpicItemSprite(UISprite spritePlaceHolder, int i)
    {
        spritePlaceHolder.gameObject.SetActiveRecursively(true);
        string elementName = appearanceTemplateData.AppearanceTemplateMap[currentSlotMachineSettings.ItemApperanceIds[i]].ElementName;
        Debug.Log("Appearance id: " + currentSlotMachineSettings.ItemApperanceIds[i] + " slot: " + i);
        if (elementName.Contains("weapon"))
        {
            spritePlaceHolder.atlas = AtlasContainer.AtlasInventoryWeapons;
        }
        else
        {
            spritePlaceHolder.atlas = charactersDataContainer.ActivePlayer.GetGender() == Gender.MALE ? AtlasContainer.AtlasInventoryMale : AtlasContainer.AtlasInventoryFemale;
        }

        NGuiUtil.UpdateSpriteImage(spritePlaceHolder, elementName);
    }

    /// <summary>
    /// Reward types are tested in order by runtime type. A type matching none of the branches
    /// leaves the sprite and labels as they were at the end of the shuffle.
    /// </summary>
    private void UpdateRewardSprite(UISprite rewardSprite, PlayerReward playerReward)
    {
        if (playerReward is ExpRewardPD)
        {
            Debug.LogError("Exp reward not implemented yet!");
            return;
        }

        if (playerReward is ApRewardPD)
        {
            SetRewardInformation(rewardSprite, AtlasContainer.AtlasSlotMachine, WinItemImages.ApRewardIconName, "Action Points!", ((ApRewardPD) playerReward).Ap.ToString());
        }
        else if (playerReward is SlotMachineSpinRewardPD)
        {
            SetRewardInformation(rewardSprite, AtlasContainer.AtlasSlotMachine, WinItemImages.SlotMachineSpinRewardIconName, "Free Spins!", ((SlotMachineSpinRewardPD) playerReward).Spins.ToString());
        }
        else if (playerReward is DiamondsRewardPD)
        {
            SetRewardInformation(rewardSprite, AtlasContainer.AtlasSlotMachine, WinItemImages.DiamondRewardIconName, "Diamonds!", ((DiamondsRewardPD) playerReward).Diamonds.ToString());
        }
        else if (playerReward is GoldRewardPD)
        {
            SetRewardInformation(rewardSprite, AtlasContainer.AtlasSlotMachine, WinItemImages.GoldRewardIconName, "Gold!", ((GoldRewardPD) playerReward).Gold.ToString());
        }
        else if (playerReward is ItemRewardPD)
        {
            ItemRewardPD itemRewardPD = (ItemRewardPD) playerReward;
            // The sprite comes from the reward's appearance id. The name, stats and atlas come
            // from the item template.
            string elementName = appearanceTemplateData.AppearanceTemplateMap[itemRewardPD.AppearanceId].ElementName;
            EquipableItemTemplate equipableItemTemplate = GetEquipableItemTemplate(itemRewardPD.ItemId);
            UIAtlas itemAtlas = GetItemAtlas(equipableItemTemplate);
            SetRewardInformation(rewardSprite, itemAtlas, elementName, equipableItemTemplate.Name, GetItemDescription(equipableItemTemplate));
        }
    }

    /// <summary>
    /// Lists only positive stats, each followed by a space. Strength 5, Defense 0 and Agility 2
    /// give "Strength +5 Agility +2 ".
    /// </summary>
    private string GetItemDescription(EquipableItemTemplate equipableItemTemplate)
    {
        string itemDescription = string.Empty;
        if (equipableItemTemplate.Strength > 0)
        {
            itemDescription += string.Format("Strength +{0} ", equipableItemTemplate.Strength);
        }

        if (equipableItemTemplate.Defense > 0)
        {
            itemDescription += string.Format("Defense +{0} ", equipableItemTemplate.Defense);
        }

        if (equipableItemTemplate.Agility > 0)
        {
            itemDescription += string.Format("Agility +{0} ", equipableItemTemplate.Agility);
        }

        return itemDescription;
    }

    private void SetRewardInformation(UISprite rewardSprite, UIAtlas atlas, string rewardSpriteName, string rewardName, string rewardDescription)
    {
        rewardSprite.atlas = atlas;
        NGuiUtil.UpdateSpriteImage(rewardSprite, rewardSpriteName);
        rewardSprite.UpdateUVs(true);
        Debug.Log("Setting reward sprite name: " + rewardSpriteName);
        SpinFrame.lblWonItemName.text = rewardName;
        SpinFrame.lblWonItemName.MarkAsChanged();
        SpinFrame.lblItemStats.text = rewardDescription;
        SpinFrame.lblItemStats.MarkAsChanged();
    }

    /// <summary>
    /// The "as" cast yields null for templates that are not equipable. In that case it logs an
    /// error and returns null.
    /// </summary>
    private EquipableItemTemplate GetEquipableItemTemplate(int itemId)
    {
        EquipableItemTemplate equipableItemTemplate = itemTemplateData.ItemTemplates[itemId] as EquipableItemTemplate;

        if (equipableItemTemplate == null)
        {
            Debug.LogError(string.Format("[SLOT MACHINE] Reward items only support equippable items - Need additional support for item id: {0}", itemId));
        }

        return equipableItemTemplate;
    }

    /// <summary>
    /// Clothing, hair and face slots use the gender atlas, and weapons use the weapons atlas. Any
    /// other slot is logged and gets a null atlas.
    /// </summary>
    private UIAtlas GetItemAtlas(EquipableItemTemplate equipableItemTemplate)
    {
        UIAtlas itemAtlas = null;
        switch (equipableItemTemplate.Slot)
        {
            case EquipSlot.TOP:
            case EquipSlot.PANTS:
            case EquipSlot.HAIR:
            case EquipSlot.FACE:
                itemAtlas = GetAtlasInventory();
                break;
            case EquipSlot.WEAPON:
                itemAtlas = AtlasContainer.AtlasInventoryWeapons;
                break;
            default:
                Debug.Log(string.Format("[SLOT MACHINE] Unhandled GetItemAtlas Equip Type: {0}", equipableItemTemplate.Slot));
                break;
        }

        return itemAtlas;
    }

    private UIAtlas GetAtlasInventory()
    {
        return charactersDataContainer.ActivePlayer.GetGender() == Gender.MALE ? AtlasContainer.AtlasInventoryMale : AtlasContainer.AtlasInventoryFemale;
    }

    /// <summary>
    /// A value type, so GetRandomEpicReward needs ref to fill the caller's copy.
    /// </summary>
    private struct RandomRewardDisplay
    {
        internal UIAtlas Atlas;
        internal string ItemName;
    }
}
