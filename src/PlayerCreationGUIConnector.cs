/*
 * Runs the character-creation screen. Init hooks the GUI's create request and the server's
 * response callbacks, then turns the inspector-set starter item arrays into slot-to-gender-to-item
 * lists that go to the GUI along with a new PlayerDataController. Once SetCharacterGenerator has
 * received both a male and a female generator, the model for the selected gender is built or shown
 * again, its idle animation is loaded, and the GUI is unblocked. Appearance picks are routed to
 * the active gender's generator, and blockGUI stays set until loading is done. A valid name sends
 * a creation packet, and FinalizeCharacterCreation keeps the chosen model across scene loads.
 */
using System;
using System.Text.RegularExpressions;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.LoadLevelUtility;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Animation;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.PlayerCreate.PacketData;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.Duelingblades.Network;
using UnityEngine;

public class PlayerCreationGUIConnector : GUIController
{
    /// <summary>
    /// The same clip name is passed to the loader and then crossfaded to in LoadAnimations, so the
    /// one constant keeps both in step.
    /// </summary>
    private const string DEFAULT_IDLE_ANIMATION = "novice_changeidle";

	/// <summary>
	/// These services are taken from the injector in field initializers, when the component is
	/// constructed, so they are already set before Init runs.
	/// </summary>
	private ICharacterCreationCallbacks characterCreationCallbacks = DuelingBladesInjector.ICharacterCreationCallbacks;

    private ItemTemplateData itemTemplateData = DuelingBladesInjector.ItemTemplateData;
    private PopupService popupService = DuelingBladesInjector.PopupService;
    private AnimationLoader animationLoader = DuelingBladesInjector.AnimationLoader;
    private IServerConnectionService serverConnectionService = DuelingBladesInjector.IServerConnectionService;
    private IAppearanceTemplateData appearanceTemplateData = DuelingBladesInjector.IAppearanceTemplateData;
    private PlatformService platformService = DuelingBladesInjector.PlatformService;
    private MusicPlayerContainer musicPlayerContainer = DuelingBladesInjector.MusicPlayerContainer;

    /// <summary>
    /// Both stay null until SetCharacterGenerator supplies them, and getCharacterGenerator picks
    /// one by the current PlayerGender.
    /// </summary>
    private DuelingBladesCharacterGenerator maleCharacterGenerator;
    private DuelingBladesCharacterGenerator femaleCharacterGenerator;

    /// <summary>
    /// These are copies of each generator's EquippedTemplates taken when it is registered. They are
    /// used as the outfit when a gender's model is first built.
    /// </summary>
    private System.Collections.Generic.Dictionary<EquipSlot, CalvoTra.DuelingBlades.Items.RenderItem> defaultMaleItems;
    private System.Collections.Generic.Dictionary<EquipSlot, CalvoTra.DuelingBlades.Items.RenderItem> defaultFemaleItems;

    public GameObject PlayerPosition;
    private PlayerCreationGUI playerCreationGUI;

    private PlayerDataController playerDataContoller;

    /// <summary>
    /// Each StarterItemInfo's ItemId is looked up in ItemTemplates and its AppearanceId in
    /// AppearanceTemplateMap.
    /// </summary>
    public CreateCharacterItems MaleCreateItems;
    public CreateCharacterItems FemaleCreateItems;

    [Serializable]
    public class StarterItemInfo
    {
        public int ItemId;
        public int AppearanceId;
    }

    [Serializable]
    public class CreateCharacterItems
    {
        public StarterItemInfo[] Hair;
        public StarterItemInfo[] Face;
        public StarterItemInfo[] Top;
        public StarterItemInfo[] Pants;
    }

    

    /// <summary>
    /// Names must be 3 to 16 characters of ASCII letters, spaces or underscores. For example, "Al"
    /// fails for length, "Sir Bob" matches and "Bob2" fails on the digit.
    /// </summary>
    private static readonly string NameRegex = @"^[a-zA-Z _]{3,16}$";

    private GameObject displayedMaleCharacter;
    private GameObject displayedFemaleCharacter;

    /// <summary>
    /// This is true while LoadAnimations is running. UnblockGuiAfterLoaded reads it, so an
    /// appearance load that ends first does not unblock the GUI while animations are still loading.
    /// </summary>
    private bool loadingAnimations = false;

    /// <summary>
    /// The GameObject.Find result is used without a check, so the scene must hold an object named
    /// "GUI" with a PlayerCreationGUI. The handlers are subscribed before the templates are built.
    /// </summary>
    public override void Init()
    {
        GameObject GUI = GameObject.Find("GUI");

        playerCreationGUI = GUI.GetComponent<PlayerCreationGUI>();
        playerCreationGUI.OnCharacterCreationRequested+=CreateCharacter;


        characterCreationCallbacks.OnValidateNameResponse += OnValidateCharacterName;
        characterCreationCallbacks.OnCreateCharacterResponse += OnCharacterCreationResult;

        musicPlayerContainer.ForcePlayMusicScene(DuelingBladesLevel.PlayerCreation);

        

        InitializeTemplates();
    }



    private void InitializeTemplates()
    {
        // The map is keyed by slot, then by gender, giving the list of selectable items.
        System.Collections.Generic.Dictionary<EquipSlot, System.Collections.Generic.Dictionary<Gender, System.Collections.Generic.List<CalvoTra.DuelingBlades.Player.Creation.EmulatedEquipableItem>>> templates = new System.Collections.Generic.Dictionary<EquipSlot, System.Collections.Generic.Dictionary<Gender, System.Collections.Generic.List<CalvoTra.DuelingBlades.Player.Creation.EmulatedEquipableItem>>>();

        // == Load hair templates ===
        LoadTemplatesForType(EquipSlot.HAIR, MaleCreateItems.Hair, FemaleCreateItems.Hair, ref templates);

        // == Load face templates == :
        LoadTemplatesForType(EquipSlot.FACE, MaleCreateItems.Face, FemaleCreateItems.Face, ref templates);

        // == Load top templates ===
        LoadTemplatesForType(EquipSlot.TOP, MaleCreateItems.Top, FemaleCreateItems.Top, ref templates);

        // == Load pants templates ==
        LoadTemplatesForType(EquipSlot.PANTS, MaleCreateItems.Pants, FemaleCreateItems.Pants, ref templates);

        // The controller is created here and handed to the GUI together with the templates. Later
        // methods read PlayerGender, blockGUI and EquippableItemTemplates from it, so anything
        // that uses them must run after InitializeTemplates.
        playerDataContoller = new PlayerDataController(this);

        playerCreationGUI.SetTemplates(playerDataContoller, templates);

        string playerUserName = platformService.UserName != string.Empty ? platformService.UserName : string.Empty;
        // The name field starts out filled with the platform's user name.
        playerCreationGUI.SetName(playerUserName);
    }

    /// <summary>
    /// The slot's entry is assigned rather than merged, so calling this twice for the same slot
    /// keeps only the second result.
    /// </summary>
    private void LoadTemplatesForType(EquipSlot equipSlot, StarterItemInfo[] maleStarterItemInfos, StarterItemInfo[] femaleStarterItemInfos, ref System.Collections.Generic.Dictionary<EquipSlot, System.Collections.Generic.Dictionary<Gender, System.Collections.Generic.List<CalvoTra.DuelingBlades.Player.Creation.EmulatedEquipableItem>>> templates)
    {
        System.Collections.Generic.Dictionary<Gender, System.Collections.Generic.List<CalvoTra.DuelingBlades.Player.Creation.EmulatedEquipableItem>> templatesForGender = new System.Collections.Generic.Dictionary<Gender, System.Collections.Generic.List<CalvoTra.DuelingBlades.Player.Creation.EmulatedEquipableItem>>();
        // == Load male templates ==
        LoadTemplatesFor(Gender.MALE, equipSlot, maleStarterItemInfos, templatesForGender);

        // == Load female templates ==
        LoadTemplatesFor(Gender.FEMALE, equipSlot, femaleStarterItemInfos, templatesForGender);

        // == Add loaded templates ==
        templates[equipSlot] = templatesForGender;
    }

    /// <summary>
    /// The gender's list is stored in templatesForGender only after at least one valid item is
    /// added. With an empty array, or only invalid ids, that gender has no key for this slot. Ids
    /// whose template is not an EquipableItemTemplate are logged and skipped.
    /// </summary>
    private void LoadTemplatesFor(Gender gender, EquipSlot equipSlot, StarterItemInfo[] starterItemInfos, System.Collections.Generic.Dictionary<Gender, System.Collections.Generic.List<CalvoTra.DuelingBlades.Player.Creation.EmulatedEquipableItem>> templatesForGender)
    {
        System.Collections.Generic.List<CalvoTra.DuelingBlades.Player.Creation.EmulatedEquipableItem> equipItemsForGender = new System.Collections.Generic.List<CalvoTra.DuelingBlades.Player.Creation.EmulatedEquipableItem>();

        foreach (StarterItemInfo starterItemInfo in starterItemInfos)
        {
            EquipableItemTemplate itemTemplate = itemTemplateData.ItemTemplates[starterItemInfo.ItemId] as EquipableItemTemplate;
            if (itemTemplate != null)
            {
                equipItemsForGender.Add(new CalvoTra.DuelingBlades.Player.Creation.EmulatedEquipableItem(itemTemplate, appearanceTemplateData.AppearanceTemplateMap[starterItemInfo.AppearanceId]));
                templatesForGender[gender] = equipItemsForGender;
            }
            else
            {
                Debug.LogError("Invalid item id: " + starterItemInfo.ItemId + " for starter item of slot " + equipSlot + ", gender" + gender);
            }
        }

        Debug.Log(" ==== Loaded template count: " + equipItemsForGender.Count + " templates for " + gender + " equip: " + equipSlot + " ===== ");
    }

    /// <summary>
    /// The GUI is blocked here and only unblocked at the end of LoadAnimations. A gender other than
    /// MALE or FEMALE leaves it blocked. ResetDefault runs at once, without waiting for the model
    /// coroutines.
    /// </summary>
    internal void GenerateNewGenderCharacter()
    {
        playerDataContoller.blockGUI = true;
        switch (playerDataContoller.PlayerGender)
        {
            case Gender.MALE:
                SetupMaleCreation();
                break;
            case Gender.FEMALE:
                SetupFemaleCreation();
                break;
        }
        playerCreationGUI.ResetDefault();
    }

    /// <summary>
    /// The male model is hidden first. A female model that was built before is shown again and only
    /// has its animations reloaded. Otherwise a base novice model is built at PlayerPosition from
    /// defaultFemaleItems, and OnUpdatedBaseAppearance stores it.
    /// </summary>
    private void SetupFemaleCreation()
    {
        if (displayedMaleCharacter != null)
        {
            displayedMaleCharacter.SetActiveRecursively(false);
        }
        if (displayedFemaleCharacter != null)
        {
            displayedFemaleCharacter.SetActiveRecursively(true);
            StartCoroutine(LoadAnimations(displayedFemaleCharacter));
        }
        else
        {
            StartCoroutine(getCharacterGenerator().SetBaseAppearance(PlayerClass.NOVICE, playerDataContoller.PlayerGender, defaultFemaleItems, PlayerPosition.transform.position, PlayerPosition.transform.rotation, OnUpdatedBaseAppearance));
        }
    }

    /// <summary>
    /// This mirrors SetupFemaleCreation with the genders swapped, so each model is built at most
    /// once and only one is active.
    /// </summary>
    private void SetupMaleCreation()
    {
        if (displayedFemaleCharacter != null)
        {
            displayedFemaleCharacter.SetActiveRecursively(false);
        }
        if (displayedMaleCharacter != null)
        {
            displayedMaleCharacter.SetActiveRecursively(true);
            StartCoroutine(LoadAnimations(displayedMaleCharacter));
        }
        else
        {
            StartCoroutine(getCharacterGenerator().SetBaseAppearance(PlayerClass.NOVICE, playerDataContoller.PlayerGender, defaultMaleItems, PlayerPosition.transform.position, PlayerPosition.transform.rotation, OnUpdatedBaseAppearance));
        }
    }

    /// <summary>
    /// The selected gender's generator and model move to gamePlayer, and that model is kept through
    /// scene loads. The other model is destroyed. Any gender other than MALE takes the female
    /// branch.
    /// </summary>
    public void FinalizeCharacterCreation(GamePlayer gamePlayer)
    {
        if (playerDataContoller.PlayerGender == Gender.MALE)
        {
            gamePlayer.CharacterGenerator = maleCharacterGenerator;
            gamePlayer.CreatureGameObject = displayedMaleCharacter;

            DontDestroyOnLoad(displayedMaleCharacter);
            Destroy(displayedFemaleCharacter);
        }
        else
        {
            gamePlayer.CharacterGenerator = femaleCharacterGenerator;
            gamePlayer.CreatureGameObject = displayedFemaleCharacter;

            DontDestroyOnLoad(displayedFemaleCharacter);
            Destroy(displayedMaleCharacter);
        }
    }

    private DuelingBladesCharacterGenerator getCharacterGenerator()
    {
        return playerDataContoller.PlayerGender == Gender.MALE ? maleCharacterGenerator : femaleCharacterGenerator;
    }

    

    /// <summary>
    /// The new object is stored by the gender that is selected when the callback runs, and then its
    /// animations are loaded.
    /// </summary>
    private void OnUpdatedBaseAppearance(GameObject newObject)
    {
        if (playerDataContoller.PlayerGender == Gender.MALE)
        {
            displayedMaleCharacter = newObject;
        }
        else if (playerDataContoller.PlayerGender == Gender.FEMALE)
        {
            displayedFemaleCharacter = newObject;
        }
        StartCoroutine(LoadAnimations(newObject));
    }

    /// <summary>
    /// The previous animations are unloaded and only the idle clip is forced to load. Each frame
    /// polls Update until it returns exactly 1.0, then the clips are attached and the model
    /// crossfades to idle. Whether an appearance load is still running, the GUI is unblocked at the
    /// end.
    /// </summary>
    private System.Collections.IEnumerator LoadAnimations(GameObject characterGameObject)
    {
        loadingAnimations = true;
        animationLoader.UnloadAnimations();
        animationLoader.ForceLoadAnimations(playerDataContoller.PlayerGender, characterGameObject, new string []{DEFAULT_IDLE_ANIMATION});
        while (animationLoader.Update() != 1.0f)
        {
            yield return 0;
        }
        animationLoader.AttachAnimations();
        characterGameObject.animation.CrossFade(DEFAULT_IDLE_ANIMATION);
        loadingAnimations = false;
        playerDataContoller.blockGUI = false;
    }

    /// <summary>
    /// The pick is stored by its slot, so CreateCharacter later sends it. The generator swap runs
    /// as a coroutine while a second coroutine waits for it to finish.
    /// </summary>
    public void UpdateApperanceTemplate(CalvoTra.DuelingBlades.Player.Creation.EmulatedEquipableItem emulatedEquippableItem)
    {
        playerDataContoller.blockGUI = true;
        playerDataContoller.EquippableItemTemplates[emulatedEquippableItem.EquipSlot] = emulatedEquippableItem;
        DuelingBladesCharacterGenerator characterGenerator = getCharacterGenerator();
        StartCoroutine(characterGenerator.SetAppearance(emulatedEquippableItem));
        StartCoroutine(UnblockGuiAfterLoaded(characterGenerator));
    }

    /// <summary>
    /// This waits until InitializedProgress reaches 1. The GUI is then unblocked only if no
    /// animation load is running; otherwise LoadAnimations unblocks it.
    /// </summary>
    private System.Collections.IEnumerator UnblockGuiAfterLoaded(DuelingBladesCharacterGenerator characterGenerator)
    {
        while (characterGenerator.InitializedProgress < 1.0f)
        {
            yield return 0;
        }

        playerDataContoller.blockGUI = loadingAnimations;
    }

    /// <summary>
    /// If the name fails the regex, an error popup is shown, the GUI is told creation did not
    /// start, and nothing is blocked.
    /// </summary>
    public void CreateCharacter(string name)
    {
        Debug.Log("Creating char : " + name +" contain key? : "+ playerDataContoller.EquippableItemTemplates.ContainsKey(EquipSlot.HAIR));
        Regex r = new Regex(NameRegex);
        
        if (!r.IsMatch(name))
        {
            popupService.DisplayError("Must create a name with 3 to 16 LETTERS and Spaces only!");
            playerCreationGUI.PlayerCreationStarted(false);
            return;
        }

        playerDataContoller.blockGUI = true;

        // Only HAIR is checked. FACE, TOP and PANTS are then read directly from
        // EquippableItemTemplates and cast to EmulatedEquipableItem.
        if (playerDataContoller.EquippableItemTemplates.ContainsKey(EquipSlot.HAIR))
        {
            CharacterCreationPacketData packet = new CharacterCreationPacketData(name, playerDataContoller.PlayerGender == Gender.MALE,
                (CalvoTra.DuelingBlades.Player.Creation.EmulatedEquipableItem)playerDataContoller.EquippableItemTemplates[EquipSlot.HAIR],
                (CalvoTra.DuelingBlades.Player.Creation.EmulatedEquipableItem)playerDataContoller.EquippableItemTemplates[EquipSlot.FACE],
                (CalvoTra.DuelingBlades.Player.Creation.EmulatedEquipableItem)playerDataContoller.EquippableItemTemplates[EquipSlot.TOP],
                (CalvoTra.DuelingBlades.Player.Creation.EmulatedEquipableItem)playerDataContoller.EquippableItemTemplates[EquipSlot.PANTS]);
            playerCreationGUI.PlayerCreationStarted(true);

            // The server's answer comes back through OnCharacterCreationResult, which was
            // subscribed in Init.
            serverConnectionService.CreateCharacter(packet);
        }
        else
        {
            playerCreationGUI.PlayerCreationStarted(false);
        }
    }

    #region OnResponse
    //ValidateName
    protected void OnValidateCharacterName(ValidateNameResult validateNameResult)
    {

    }

    /// <summary>
    /// A CREATED result does nothing here, so blockGUI stays true after a successful creation.
    /// </summary>
    private void OnCharacterCreationResult(CharacterCreationResult characterCreationResult)
    {
        // Every result except CREATED gets the same generic popup, and the GUI is told the
        // specific result.
        if (characterCreationResult != CharacterCreationResult.CREATED)
        {
            popupService.DisplayError("An internal error occured while creating your character. Please try again!");
            playerCreationGUI.OnCharacterCreationResult(characterCreationResult);
            playerDataContoller.blockGUI = false;
        }
    }

    #endregion

    /// <summary>
    /// This is called once per gender. The default item copy is taken at registration, so later
    /// equips on the generator do not change it. As soon as both generators are set, a model is
    /// built for the current gender. That needs playerDataContoller, which InitializeTemplates
    /// creates.
    /// </summary>
    internal void SetCharacterGenerator(Gender gender, CalvoTra.DuelingBlades.Player.Creation.DuelingBladesCharacterGenerator characterGenerator)
    {
        if (gender == Gender.MALE)
        {
            maleCharacterGenerator = characterGenerator;
            defaultMaleItems = new System.Collections.Generic.Dictionary<EquipSlot, CalvoTra.DuelingBlades.Items.RenderItem>(characterGenerator.EquippedTemplates);
        }
        else
        {
            femaleCharacterGenerator = characterGenerator;
            defaultFemaleItems = new System.Collections.Generic.Dictionary<EquipSlot, CalvoTra.DuelingBlades.Items.RenderItem>(characterGenerator.EquippedTemplates);
        }

        if (maleCharacterGenerator != null && femaleCharacterGenerator != null)
        {
            GenerateNewGenderCharacter();
        }
    }
}
