/*
 * Drives a character creation screen built from NGUI buttons and labels. Start subscribes the
 * click handlers and OnDestroy removes them, while the base-class overrides receive the player
 * data controller, per-slot item lists keyed by gender and a default name. Arrow clicks step a
 * per-slot index through the current gender's list with wraparound. Each step pushes the chosen
 * template to the controller, stores it in the controller's equipped-template map and updates that
 * slot's label. The create button opens a confirmation window whose confirm button passes the
 * typed name to the controller, and the creation callbacks hide or re-show the create button.
 */
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.DuelingBlades.Player.Items;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This script handles all the actions for registering, unregistering and callbacks for the NGUI controls.
/// </summary>
public class PlayerCreationNGUI : PlayerCreationGUI
{
    /// <summary>
    /// The left and right buttons of hair, face, top and pants must be named so that the second
    /// underscore-separated part parses as an EquipSlot, because the arrow handlers read the slot
    /// from the clicked object's name.
    /// </summary>
    [Serializable]
    public class CharacterOptionElements
    {
        public UIButton ButtonGenderLeft;
        public UIButton ButtonGenderRight;
        public UILabel LabelGender;

        public UIButton ButtonHairLeft;
        public UIButton ButtonHairRight;
        public UILabel LabelHair;

        public UIButton ButtonFaceLeft;
        public UIButton ButtonFaceRight;
        public UILabel LabelFace;

        public UIButton ButtonTopLeft;
        public UIButton ButtonTopRight;
        public UILabel LabelTop;

        public UIButton ButtonPantsLeft;
        public UIButton ButtonPantsRight;
        public UILabel LabelPants;
    }

    [Serializable]
    public class ConfirmationWindowElements
    {
        public GameObject RootConfirmationWindow;
        public UIButton ButtonConfirm;
        public UIButton ButtonCancel;
    }

    public UIButton ButtonCreate;

    public UIInput InputName;

    public CharacterOptionElements CharacterOptions;

    public ConfirmationWindowElements ConfirmationWindow;

    /// <summary>
    /// One index per slot, shared across genders. It must stay below the matching list's Count,
    /// because the change methods and ForceUpdateOptionLabels index with it.
    /// </summary>
    private int genderHairOptionsIndex;
    /// <summary>
    /// Keyed by gender, and only the list for the controller's current PlayerGender is browsed. It
    /// is assigned only in SetTemplates.
    /// </summary>
    private Dictionary<Gender, List<EmulatedEquipableItem>> genderHairOptions;

    private int genderFaceOptionsIndex;
    private Dictionary<Gender, List<EmulatedEquipableItem>> genderFaceOptions;

    private int genderTopOptionsIndex;
    private Dictionary<Gender, List<EmulatedEquipableItem>> genderTopOptions;

    private int genderPantsOptionsIndex;
    private Dictionary<Gender, List<EmulatedEquipableItem>> genderPantsOptions;

    /// <summary>
    /// Toggled between 0 and 1 by the gender buttons. OnGenderOptionChange turns 0 into MALE and 1
    /// into FEMALE.
    /// </summary>
    private int genderIndex = 0;

    /// <summary>
    /// Copied into the name input's label only when InitializeOptions runs, so SetName must be
    /// called before SetTemplates for it to appear.
    /// </summary>
    private string defaultName;

    /// <summary>
    /// Set in SetTemplates, and every click handler dereferences it, so a click before that call
    /// throws NullReferenceException.
    /// </summary>
    private PlayerDataController playerDataController;

    private void Start()
    {
        RegisterCharacterOptionEvents();
        UIEventListener.Get(ButtonCreate.gameObject).onClick += OnPressCreateCharacter;
        RegisterConfirmationWindowEvents();
    }

    private void OnDestroy()
    {
        // If any unregister call throws, the remaining ones in this block are skipped and only a
        // warning is logged.
        try
        {
            UnregisterCharacterOptionEvents();
            UIEventListener.Get(ButtonCreate.gameObject).onClick -= OnPressCreateCharacter;
            UnregisterConfirmationWindowEvents();
        }
        catch (Exception e)
        {
            Debug.LogWarning("Failed to unregister NGUI events since the objects were already destroyed!" + e);
        }
    }

    #region Handle NGUI Registrations
    private void RegisterConfirmationWindowEvents()
    {
        UIEventListener.Get(ConfirmationWindow.ButtonConfirm.gameObject).onClick += OnConfirmCreateCharacter;
        UIEventListener.Get(ConfirmationWindow.ButtonCancel.gameObject).onClick += OnCancelCreateCharacter;
    }

    /// <summary>
    /// Both arrows of a slot share one left and one right handler, which tell slots apart by the
    /// clicked object's name. Both gender arrows share a single toggle, because gender only flips
    /// between two values.
    /// </summary>
    private void RegisterCharacterOptionEvents()
    {
        Debug.LogWarning("Registering actions for char creation");
        UIEventListener.Get(CharacterOptions.ButtonFaceLeft.gameObject).onClick += OnLeftClickOption;
        UIEventListener.Get(CharacterOptions.ButtonFaceRight.gameObject).onClick += OnRightClickOption;

        UIEventListener.Get(CharacterOptions.ButtonTopLeft.gameObject).onClick += OnLeftClickOption;
        UIEventListener.Get(CharacterOptions.ButtonTopRight.gameObject).onClick += OnRightClickOption;

        UIEventListener.Get(CharacterOptions.ButtonPantsLeft.gameObject).onClick += OnLeftClickOption;
        UIEventListener.Get(CharacterOptions.ButtonPantsRight.gameObject).onClick += OnRightClickOption;

        UIEventListener.Get(CharacterOptions.ButtonHairLeft.gameObject).onClick += OnLeftClickOption;
        UIEventListener.Get(CharacterOptions.ButtonHairRight.gameObject).onClick += OnRightClickOption;

        UIEventListener.Get(CharacterOptions.ButtonGenderLeft.gameObject).onClick += OnClickGenderOption;
        UIEventListener.Get(CharacterOptions.ButtonGenderRight.gameObject).onClick += OnClickGenderOption;
    }

    private void UnregisterConfirmationWindowEvents()
    {
        UIEventListener.Get(ConfirmationWindow.ButtonConfirm.gameObject).onClick -= OnConfirmCreateCharacter;
        UIEventListener.Get(ConfirmationWindow.ButtonCancel.gameObject).onClick -= OnCancelCreateCharacter;
    }

    /// <summary>
    /// Removes each handler from the same button that RegisterCharacterOptionEvents added it to.
    /// Subtracting a delegate that is not subscribed has no effect.
    /// </summary>
    private void UnregisterCharacterOptionEvents()
    {
        UIEventListener.Get(CharacterOptions.ButtonFaceLeft.gameObject).onClick -= OnLeftClickOption;
        UIEventListener.Get(CharacterOptions.ButtonFaceRight.gameObject).onClick -= OnRightClickOption;

        UIEventListener.Get(CharacterOptions.ButtonTopLeft.gameObject).onClick -= OnLeftClickOption;
        UIEventListener.Get(CharacterOptions.ButtonTopRight.gameObject).onClick -= OnRightClickOption;

        UIEventListener.Get(CharacterOptions.ButtonPantsLeft.gameObject).onClick -= OnLeftClickOption;
        UIEventListener.Get(CharacterOptions.ButtonPantsRight.gameObject).onClick -= OnRightClickOption;

        UIEventListener.Get(CharacterOptions.ButtonHairLeft.gameObject).onClick -= OnLeftClickOption;
        UIEventListener.Get(CharacterOptions.ButtonHairRight.gameObject).onClick -= OnRightClickOption;


        UIEventListener.Get(CharacterOptions.ButtonGenderLeft.gameObject).onClick -= OnClickGenderOption;
        UIEventListener.Get(CharacterOptions.ButtonGenderRight.gameObject).onClick -= OnClickGenderOption;
    }
    #endregion

    #region Handle Cicks - Character Options
    /// <summary>
    /// Ignored while blockGUI is set. The assignment inside the argument stores the new index
    /// first: 0 becomes 1 (FEMALE), and any other value becomes 0 (MALE).
    /// </summary>
    private void OnClickGenderOption(GameObject option)
    {
        if (!playerDataController.blockGUI)
        {
            switch (genderIndex)
            {
                case 0:
                    OnGenderOptionChange(genderIndex = 1);
                    break;
                default:
                    OnGenderOptionChange(genderIndex = 0);
                    break;
            }
        }
    }

    private void OnLeftClickOption(GameObject option)
    {
        if (!playerDataController.blockGUI)
        {
            // For example, a name like Arrow_Hair_Left splits into Arrow, Hair and Left, and
            // "Hair" parses case-insensitively to EquipSlot.HAIR. A name with no underscore throws
            // IndexOutOfRangeException, and an unknown part makes Enum.Parse throw
            // ArgumentException.
            string type = option.name.Split('_')[1];
            EquipSlot slotType = (EquipSlot)Enum.Parse(typeof(EquipSlot), type, true);

            switch (slotType)
            {
                case EquipSlot.HAIR:
                    // Steps back with wraparound: index 2 predecrements to 1, while index 0 jumps
                    // to the last entry, so with 4 options it becomes 3.
                    OnHairOptionChange(genderHairOptionsIndex > 0 ? --genderHairOptionsIndex : genderHairOptionsIndex = (genderHairOptions[playerDataController.PlayerGender].Count - 1));
                    break;
                case EquipSlot.FACE:
                    OnFaceOptionChange(genderFaceOptionsIndex > 0 ? --genderFaceOptionsIndex : genderFaceOptionsIndex = (genderFaceOptions[playerDataController.PlayerGender].Count - 1));
                    break;
                case EquipSlot.TOP:
                    OnTopOptionChange(genderTopOptionsIndex > 0 ? --genderTopOptionsIndex : genderTopOptionsIndex = (genderTopOptions[playerDataController.PlayerGender].Count - 1));
                    break;
                case EquipSlot.PANTS:
                    OnPantsOptionChange(genderPantsOptionsIndex > 0 ? --genderPantsOptionsIndex : genderPantsOptionsIndex = (genderPantsOptions[playerDataController.PlayerGender].Count - 1));
                    break;
                default:
                    break;
            }
        }

    }

    private void OnRightClickOption(GameObject option)
    {
        if (!playerDataController.blockGUI)
        {
            string type = option.name.Split('_')[1];
            EquipSlot slotType = (EquipSlot)Enum.Parse(typeof(EquipSlot), type, true);

            switch (slotType)
            {
                case EquipSlot.HAIR:
                    // Increments before the bound check: with 3 entries, index 1 becomes 2 and is
                    // kept, while index 2 becomes 3, fails the check and is reset to 0, so the
                    // field never keeps an out-of-range value.
                    OnHairOptionChange(++genderHairOptionsIndex < genderHairOptions[playerDataController.PlayerGender].Count ? genderHairOptionsIndex : genderHairOptionsIndex = 0);
                    break;
                case EquipSlot.FACE:
                    OnFaceOptionChange(++genderFaceOptionsIndex < genderFaceOptions[playerDataController.PlayerGender].Count ? genderFaceOptionsIndex : genderFaceOptionsIndex = 0);
                    break;
                case EquipSlot.TOP:
                    OnTopOptionChange(++genderTopOptionsIndex < genderTopOptions[playerDataController.PlayerGender].Count ? genderTopOptionsIndex : genderTopOptionsIndex = 0);
                    break;
                case EquipSlot.PANTS:
                    OnPantsOptionChange(++genderPantsOptionsIndex < genderPantsOptions[playerDataController.PlayerGender].Count ? genderPantsOptionsIndex : genderPantsOptionsIndex = 0);
                    break;
                default:
                    break;
            }
        }
    }
    #endregion

    /// <summary>
    /// Applies the first entry of every slot for the current gender, then rewrites all labels
    /// including gender. Each list must be non-empty.
    /// </summary>
    internal override void ResetDefault()
    {
        OnHairOptionChange(genderHairOptionsIndex = 0);
        OnFaceOptionChange(genderFaceOptionsIndex = 0);
        OnTopOptionChange(genderTopOptionsIndex = 0);
        OnPantsOptionChange(genderPantsOptionsIndex = 0);

        ForceUpdateOptionLabels();
    }

    internal override void SetTemplates(PlayerDataController playerDataContoller, Dictionary<EquipSlot, Dictionary<Gender, List<EmulatedEquipableItem>>> templates)
    {
        this.playerDataController = playerDataContoller;
        // Stores each slot's gender map, and for face, top and pants also seeds the controller's
        // equipped template with the first entry for the current gender.
        foreach (var temp in templates)
        {
            switch (temp.Key)
            {
                case EquipSlot.HAIR:
                    genderHairOptions = temp.Value;
                    break;
                case EquipSlot.FACE:
                    genderFaceOptions = temp.Value;
                    playerDataContoller.EquippableItemTemplates[EquipSlot.FACE] = temp.Value[playerDataContoller.PlayerGender][0];
                    break;
                case EquipSlot.TOP:
                    genderTopOptions = temp.Value;
                    playerDataContoller.EquippableItemTemplates[EquipSlot.TOP] = temp.Value[playerDataContoller.PlayerGender][0];
                    break;
                case EquipSlot.PANTS:
                    genderPantsOptions = temp.Value;
                    playerDataContoller.EquippableItemTemplates[EquipSlot.PANTS] = temp.Value[playerDataContoller.PlayerGender][0];
                    break;
            }
        }

        // Reads all four maps, so the templates must cover every slot and the current gender, each
        // with a non-empty list, or the label lookups throw.
        InitializeOptions();
    }

    internal override void SetName(string name)
    {
        defaultName = name;
    }

    /// <summary>
    /// Any result other than CREATED makes the create button active again, undoing the hide in
    /// PlayerCreationStarted.
    /// </summary>
    internal override void OnCharacterCreationResult(CharacterCreationResult characterCreationResult)
    {
        switch (characterCreationResult)
        {
            case CharacterCreationResult.CREATED:
                break;
            default:
                ButtonCreate.gameObject.SetActiveRecursively(true);
                break;
        }
    }

    /// <summary>
    /// The confirmation window closes either way, but the create button is hidden only when result
    /// is true, and stays hidden until a non-CREATED result arrives.
    /// </summary>
    internal override void PlayerCreationStarted(bool result)
    {
        ConfirmationWindow.RootConfirmationWindow.SetActiveRecursively(false);
        if (result)
        {
            ButtonCreate.gameObject.SetActiveRecursively(false);
        }
    }

    #region GUI Handling
    private void InitializeOptions()
    {
        InputName.label.text = defaultName;
        ForceUpdateOptionLabels();
    }

    private void ForceUpdateOptionLabels()
    {
        CharacterOptions.LabelGender.text = playerDataController.PlayerGender.ToString();
        CharacterOptions.LabelHair.text = genderHairOptions[playerDataController.PlayerGender][genderHairOptionsIndex].Appearance.DisplayName;
        CharacterOptions.LabelFace.text = genderFaceOptions[playerDataController.PlayerGender][genderFaceOptionsIndex].Appearance.DisplayName;
        CharacterOptions.LabelTop.text = genderTopOptions[playerDataController.PlayerGender][genderTopOptionsIndex].Appearance.DisplayName;
        CharacterOptions.LabelPants.text = genderPantsOptions[playerDataController.PlayerGender][genderPantsOptionsIndex].Appearance.DisplayName;
    }

    #region GUI Buttons
    /// <summary>
    /// Only opens the confirmation window. The request itself is sent from
    /// OnConfirmCreateCharacter.
    /// </summary>
    private void OnPressCreateCharacter(GameObject button)
    {
        ConfirmationWindow.RootConfirmationWindow.SetActiveRecursively(true);
    }

    private void OnConfirmCreateCharacter(GameObject buttom)
    {
        playerDataController.contrl.CreateCharacter(InputName.text);
    }

    private void OnCancelCreateCharacter(GameObject button)
    {
        ConfirmationWindow.RootConfirmationWindow.SetActiveRecursively(false);
    }
    #endregion

    #region Development testing
    /// <summary>
    /// The controller regenerates the character before the label changes, and the slot indices are
    /// left untouched.
    /// </summary>
    private void OnGenderOptionChange(int index)
    {
        playerDataController.PlayerGender = index == 0 ? Gender.MALE : Gender.FEMALE;
        playerDataController.contrl.GenerateNewGenderCharacter();

        CharacterOptions.LabelGender.text = playerDataController.PlayerGender.ToString();
    }

    /// <summary>
    /// Shared pattern of the four slot methods: take the template at index from the current
    /// gender's list, hand it to the controller, record it under the slot and show its display
    /// name.
    /// </summary>
    private void OnHairOptionChange(int index)
    {
        EmulatedEquipableItem template = genderHairOptions[playerDataController.PlayerGender][index];
        playerDataController.contrl.UpdateApperanceTemplate(template);

        playerDataController.EquippableItemTemplates[EquipSlot.HAIR] = template;

        CharacterOptions.LabelHair.text = template.Appearance.DisplayName;
    }

    private void OnFaceOptionChange(int index)
    {
        EmulatedEquipableItem template = genderFaceOptions[playerDataController.PlayerGender][index];
        playerDataController.contrl.UpdateApperanceTemplate(template);

        playerDataController.EquippableItemTemplates[EquipSlot.FACE] = template;

        CharacterOptions.LabelFace.text = template.Appearance.DisplayName;
    }

    private void OnTopOptionChange(int index)
    {
        EmulatedEquipableItem template = genderTopOptions[playerDataController.PlayerGender][index];
        playerDataController.contrl.UpdateApperanceTemplate(template);

        playerDataController.EquippableItemTemplates[EquipSlot.TOP] = template;

        CharacterOptions.LabelTop.text = template.Appearance.DisplayName;
    }

    private void OnPantsOptionChange(int index)
    {
        EmulatedEquipableItem template = genderPantsOptions[playerDataController.PlayerGender][index];
        playerDataController.contrl.UpdateApperanceTemplate(template);

        playerDataController.EquippableItemTemplates[EquipSlot.PANTS] = template;

        CharacterOptions.LabelPants.text = template.Appearance.DisplayName;
    }
    #endregion
    #endregion
}
