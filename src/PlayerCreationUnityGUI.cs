/*
 * Draws a Unity immediate-mode character creation window: a name field, five left/right choosers
 * for gender, hair, face, top and pants, a Create button, a confirmation popup and an error popup.
 * Each OnGUI pass redraws everything in that order. Both popups set the guiBlocked flag in the
 * shared Properties object, and the choosers, the name field and the Create button check it before
 * acting. SetTemplates swaps the preview choosers for ones backed by providers that read and write
 * a PlayerDataController and notify its connector. Server outcomes come in through
 * OnCharacterCreationResult and PlayerCreationStarted.
 */
using UnityEngine;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.UnityCommons.uti;
using CalvoTra.UnityCommons.Util;
using CalvoTra.DuelingBlades.Items;
using System.Text.RegularExpressions;
using CalvoTra.DuelingBlades.Player.Creation;

/// <summary>
/// With ExecuteInEditMode, OnGUI also runs in the editor, where choosers is still null, so the
/// window is drawn with the hard-coded test choosers.
/// </summary>
[ExecuteInEditMode]
public class PlayerCreationUnityGUI : PlayerCreationGUI
{
    //Set the field values in the editor inspector panel
    [System.Serializable]
    public class Properties
    {
        public Vector2 Position;
        public WindowGroup BackgroundWindow;

        public float WindowContentYOffset;
        public float CharNameLabelYOffset;
        public float ChoosersSetDistance;
        public float ArrowsDistance;
        public float ChoosersDistance;
        public float LabelOffset;
        public float ButtonsYOffset;
        public float ButtonsDistance;

        public GUISkin GSkin;
        public SkinNamesGroup StyleNames;

        /// <summary>
        /// Every ValueChooser keeps a reference to the same Properties instance, so setting this
        /// flag once stops all arrow buttons, name edits and the Create button at the same time.
        /// </summary>
        internal bool guiBlocked = false;
    }



    [System.Serializable]
    public class SkinNamesGroup
    {
        public string LeftArrowButtonStyle, RightArrowButtonStyle;
        public string LabelStyle;

        public string ChooserTextBoxStyle;
        public string NameInputStyle;
        public string NormalButtonStyle, DisabledButtonStyle;
        public string CharNameLabelStyle;
    }

    [System.Serializable]
    public class WindowGroup
    {
        public GameObject WindowPrefab;
        public float Width;
        public float Height;
    }

    [System.Serializable]
    public class PopupWindowGroup
    {
        public GameObject WindowPrefab;
        public Vector2 Position;
        public float Width;
        public float Height;

        public float TextYOffset;
        public float ButtonsYOffset;
        public float ButtonsDistance;

        public string PopupMessageStyle;

        /// <summary>
        /// Filled in Start from WindowPrefab. The error popup draws its frame with this same
        /// component.
        /// </summary>
        internal WindowFrameGUI windowGui;
    }

    [System.Serializable]
    public class ErrorPopupGroup
    {
        public string ErrorMessageStyle;
        public Texture2D ScreenDimmingTexture;

        public string MsgInvalidName;
        public string MsgNameInUse;
        public string MsgNoFreeSlots;
        public string MsgServerError;
    }

    public Properties properties;

    public PopupWindowGroup PopupWindow;
    public ErrorPopupGroup ErrorPopupWindow;

    /// <summary>
    /// Read lazily from the chooser skin style in DrawChoosers; a width of 0 means the size has not
    /// been read yet.
    /// </summary>
    private float chooserWidth, chooserHeight;

    public string ConfirmationMessage;

    public string NameRegex = "^[a-zA-Z _]{3,16}$";
    /// <summary>
    /// Allows 0 to 16 characters, so the empty and partial names that appear while typing still
    /// pass.
    /// </summary>
    private readonly string NameTypedRegex = "^[a-zA-Z _]{0,16}$";



    /// <summary>
    /// Ends at 5 after either chooser array is built. DrawButtons also uses it to place the buttons
    /// one row below the last chooser.
    /// </summary>
    private int numOfChoosers;

    //containers


    private WindowFrameGUI windowGui;
    private ValueChooser[] choosers;
    /// <summary>
    /// Holds only the four item providers, so ResetDefault never touches gender.
    /// </summary>
    private ValueChooserDataProvider[] appDataProviders;

    //test props
    public string Name = string.Empty;
    public string TestName;


    /// <summary>
    /// A non-empty value opens the confirmation popup on each OnGUI pass; the empty string means no
    /// popup.
    /// </summary>
    private string popupMessage = string.Empty;
    /// <summary>
    /// A non-empty value opens the error popup; pressing OK sets it back to empty.
    /// </summary>
    private string errorMessage = string.Empty;

    private Texture2D InputBoxTexture;
    private Texture2D ButonTexture;

    void Start()
    {
        DisableForMobileHelper.disableForMobile(this);

        //Setup Tests values
        if (choosers == null)
        {
            // When no templates were set before Start, the test name and message are filled in,
            // which makes the confirmation popup show right away.
            popupMessage = ConfirmationMessage;
            Name = TestName;
            InitializeTestValues();
        }
        //setup the window prefab
        windowGui = properties.BackgroundWindow.WindowPrefab.GetComponent<WindowFrameGUI>();
        // This must be set before any popup is drawn, because DisplayPopup and DisplayErrorPopup
        // both use it.
        PopupWindow.windowGui = PopupWindow.WindowPrefab.GetComponent<WindowFrameGUI>();
    }

    private void InitializeTestValues()
    {
        // Each numOfChoosers++ argument gives the rows 0 through 4 in turn and leaves the count at
        // 5.
        numOfChoosers = 0;
        choosers = new ValueChooser[]{
        new ValueChooser(numOfChoosers++, "Gender", properties, new TestDataProvider(new string[] {"Male", "Female"})),
        new ValueChooser(numOfChoosers++, "Hair", properties, new TestDataProvider(new string[] {"Long brown", "pink!", "shiny black"})),
        new ValueChooser(numOfChoosers++, "Face", properties, new TestDataProvider(new string[] {"Long", "Oval", "Circular"})),
        new ValueChooser(numOfChoosers++, "Top", properties, new TestDataProvider(new string[] {"Topless", "Robe", "Jacket"})),
        new ValueChooser(numOfChoosers++, "Pants", properties, new TestDataProvider(new string[] {"shorts", "trausers", "skirt"}))
        };
    }

    /// <summary>
    /// Popups are drawn last so they appear on top. Controls drawn earlier still receive clicks,
    /// which is why the guiBlocked checks, not the drawing order, keep those controls from acting.
    /// </summary>
    void OnGUI()
    {
        if (choosers == null)
        {
            InitializeTestValues();
        }

        // The skin is set on every pass, because every style name used below is looked up in it.
        GUI.skin = properties.GSkin;

        //draw the background window
        DrawBackgroundWindow();

        DrawCharNameLabel();
        DrawNameInput();
        DrawChoosers();
        DrawButtons();

        if (popupMessage != string.Empty)
        {
            DisplayPopup();
        }
        if (errorMessage != string.Empty)
        {
            DisplayErrorPopup();
        }
    }



    private void DrawBackgroundWindow()
    {
        // The window is centred on Position.x, and Position.y is its top edge. For example, a
        // Width of 400 with Position.x at 500 puts x at 300.
        float x = properties.Position.x - properties.BackgroundWindow.Width / 2;
        float y = properties.Position.y;

        windowGui.Draw(new Rect(x, y, properties.BackgroundWindow.Width, properties.BackgroundWindow.Height));
    }

    private void DrawCharNameLabel()
    {
        // The label is 100 wide, so shifting it left by 50 centres it.
        float x = properties.Position.x - 50;
        float y = properties.Position.y + properties.WindowContentYOffset + properties.CharNameLabelYOffset;

        GUI.Label(new Rect(x, y, 100, 40), "Character Name", properties.StyleNames.CharNameLabelStyle);
    }
    private void DrawNameInput()
    {
        Texture2D texture = GetInputBoxTexture();

        float x = properties.Position.x - texture.width / 2;
        float y = properties.Position.y + properties.WindowContentYOffset;

        // TextField accepts up to 20 characters, but the regex check below keeps Name at 16 or
        // fewer.
        string newName = GUI.TextField(new Rect(x, y, texture.width, texture.height), Name, 20, properties.StyleNames.NameInputStyle);

        Regex nameReg = new Regex(NameTypedRegex);

        // Edits are kept only when they match. For example, if Name is "ab" and the user types
        // "1", then "ab1" fails the pattern and Name stays "ab". While the GUI is blocked, every
        // edit is dropped.
        if (!properties.guiBlocked && nameReg.IsMatch(newName))
        {
            Name = newName;
        }
    }

    private void DrawChoosers()
    {
        // The width and height come from the skin's chooser background texture, so this can only
        // run inside OnGUI, after GUI.skin has been set.
        if (chooserWidth == 0)
        {
            UnityEngine.Texture2D texture = GUI.skin.GetStyle(properties.StyleNames.ChooserTextBoxStyle).normal.background;
            chooserWidth = texture.width;
            chooserHeight = texture.height;
        }

        foreach (ValueChooser chooser in choosers)
        {
            chooser.Draw(chooserWidth, chooserHeight);
        }
    }

    private void DrawButtons()
    {
        // With numOfChoosers at 5, the buttons sit one ChoosersDistance below the fifth chooser,
        // which is at pos 4, plus ButtonsYOffset.
        float y = properties.Position.y + properties.WindowContentYOffset + properties.ChoosersSetDistance +
            properties.ChoosersDistance * numOfChoosers + properties.ButtonsYOffset;

        Texture2D texture = GetButonTexture();

        // Create is enabled only when the name is non-empty; no minimum length is checked here.
        bool isConfirmable = Name != string.Empty;
        float x1 = properties.Position.x + properties.ButtonsDistance;

        //draw create button
        if (GUI.Button(new Rect(x1, y, texture.width, texture.height), "Create",
                isConfirmable ? properties.StyleNames.NormalButtonStyle : properties.StyleNames.DisabledButtonStyle) && isConfirmable && !properties.guiBlocked)
        {
            // The click only sets the message; the confirmation popup itself appears on the next
            // OnGUI pass.
            popupMessage = ConfirmationMessage;
        }

    }

    private void DisplayPopup()
    {
        // If the name was cleared, the pending popup is dropped without blocking the GUI.
        if (Name == string.Empty)
        {
            popupMessage = string.Empty;
            return;
        }
        // The block is set again on every frame while this popup is open; within this method only
        // the No button clears it.
        properties.guiBlocked = true;

        float x = PopupWindow.Position.x;
        float y = PopupWindow.Position.y;

        PopupWindow.windowGui.Draw(new Rect(x - PopupWindow.Width / 2, y, PopupWindow.Width, PopupWindow.Height));

        GUI.Label(new Rect(x - 100, y + PopupWindow.TextYOffset, 200, 50), popupMessage, PopupWindow.PopupMessageStyle);

        Texture2D texture = GetButonTexture();

        //draw buttons
        float buttonsY = y + PopupWindow.ButtonsYOffset;
        // Yes sits to the left, with its right edge ButtonsDistance left of Position.x; No mirrors
        // it on the right.
        float button0X = x - PopupWindow.ButtonsDistance - texture.width;
        if (GUI.Button(new Rect(button0X, buttonsY, texture.width, texture.height), "Yes", properties.StyleNames.NormalButtonStyle))
        {
            // Yes closes the popup but leaves guiBlocked set. It is cleared later by
            // PlayerCreationStarted(false) or by the error popup's OK button.
            popupMessage = string.Empty;
            CreateCharacter(Name);
        }

        float button1X = x + PopupWindow.ButtonsDistance;
        if (GUI.Button(new Rect(button1X, buttonsY, texture.width, texture.height), "No", properties.StyleNames.NormalButtonStyle))
        {
            popupMessage = string.Empty;
            properties.guiBlocked = false;
        }
    }

    private void DisplayErrorPopup()
    {
        properties.guiBlocked = true;

        // The error popup is centred on the screen, not at PopupWindow.Position, but it reuses the
        // PopupWindow sizes and offsets.
        float x = Screen.width / 2 - PopupWindow.Width / 2;
        float y = Screen.height / 2 - PopupWindow.Height / 2;

        //draw the semi-transparent background
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), ErrorPopupWindow.ScreenDimmingTexture);




        //draw the popup window
        PopupWindow.windowGui.Draw(new Rect(x, y, PopupWindow.Width, PopupWindow.Height));

        // The label is 200 wide, so starting it 100 left of the screen centre centres it.
        GUI.Label(new Rect(Screen.width / 2 - 100, y + PopupWindow.TextYOffset, 200, 50),
            errorMessage, ErrorPopupWindow.ErrorMessageStyle);

        Texture2D texture = GetButonTexture();
        //draw OK button
       

        if (GUI.Button(new Rect(Screen.width / 2 - texture.width / 2, y + PopupWindow.ButtonsYOffset, texture.width, texture.height),
        "OK", properties.StyleNames.NormalButtonStyle))
        {
            // OK both unblocks the GUI and closes this popup.
            properties.guiBlocked = false;
            errorMessage = string.Empty;
        }
    }

    /// <summary>
    /// The texture is read from the skin once and then reused. Its size sets the name field's width
    /// and height.
    /// </summary>
    private Texture2D GetInputBoxTexture()
    {
        if (InputBoxTexture == null)
        {
            InputBoxTexture = UnityEngine.GUI.skin.GetStyle(properties.StyleNames.NameInputStyle).normal.background;
        }
        return InputBoxTexture;
    }

    /// <summary>
    /// Every button, including a disabled Create button and the popup buttons, takes its size from
    /// the normal button background.
    /// </summary>
    private Texture2D GetButonTexture()
    {
        if (ButonTexture == null)
        {
            ButonTexture = UnityEngine.GUI.skin.GetStyle(properties.StyleNames.NormalButtonStyle).normal.background;
        }
        return ButonTexture;
    }


    //---------- data provider implementations ---------
    private class TestDataProvider : ValueChooserDataProvider
    {
        /// <summary>
        /// TestDataProvider cycles through fixed strings and does not check any blocking flag.
        /// </summary>
        private string[] elements;
        private int index;

        public TestDataProvider(string[] elements)
        {
            this.elements = elements;
        }

        public string GetValue()
        {
            return elements[index];
        }

        public void Next()
        {
            index++;
            // Wraps forward; with 3 elements, index 2 becomes 3 and then 0.
            if (index == elements.Length) index = 0;
        }

        public void Previous()
        {
            index--;
            // Wraps backward; with 3 elements, index 0 becomes -1 and then 2.
            if (index < 0) index = elements.Length - 1;
        }
    }

    private class GenderDataProvider : ValueChooserDataProvider
    {
        private readonly PlayerDataController playerDataController;


        public GenderDataProvider(PlayerDataController playerDataController)
        {
            this.playerDataController = playerDataController;
        }

        public string GetValue()
        {
            // Any gender other than MALE is shown as "Female".
            return playerDataController.PlayerGender == Gender.MALE ? "Male" : "Female";
        }

        public void Next()
        {
            // This blockGUI flag is separate from guiBlocked. ValueChooser checks guiBlocked
            // first, so a click only toggles gender when both flags are false.
            if (playerDataController.blockGUI) return;

            playerDataController.PlayerGender = playerDataController.PlayerGender == Gender.MALE ? Gender.FEMALE : Gender.MALE;
            playerDataController.contrl.GenerateNewGenderCharacter();
        }

        public void Previous()
        {
            // With only two genders, stepping back is the same toggle as stepping forward.
            Next();
        }

        internal void GenerateRandomValue()
        {
            // Only the controller's gender is set here; unlike Next, the connector is not
            // notified.
            playerDataController.PlayerGender = UnityEngine.Random.value < 0.5 ? Gender.MALE : Gender.FEMALE;
        }
    }
    /**
    * A more complicated data provider that keeps a dictionary with templates
    * for various Equip Slots (can be any of them) and holds references to 
    * each of the selected template for ease of access by external classes.*/
    private class EquippableItemTemplateDataProvider : ValueChooserDataProvider
    {

        /// <summary>
        /// Holds one slot's item list for each gender; index points into the list for lastGender.
        /// </summary>
        private Dictionary<Gender, List<EmulatedEquipableItem>> dictionary;
        private Gender lastGender;
        private PlayerDataController playerDataController;
        private int index;

        /// <summary>
        /// No constructor sets defaultIndex, so it is 0 and SetDefaultValue selects the first item
        /// of the current gender's list.
        /// </summary>
        private readonly int defaultIndex;

        public EquippableItemTemplateDataProvider(PlayerDataController playerDataController, Dictionary<Gender, List<EmulatedEquipableItem>> dictionary)
        {
            this.playerDataController = playerDataController;
            // The gender is captured at construction, so the first checkGenderChange resets index
            // only if the gender has changed since then.
            this.lastGender = playerDataController.PlayerGender;
            this.dictionary = dictionary;
        }

        public string GetValue()
        {
            checkGenderChange();
            // GetValue runs on every draw, so a gender change is picked up on the next OnGUI pass
            // even without an arrow click.
            return dictionary[lastGender][index].Appearance.DisplayName;
        }

        public void Next()
        {
            if (playerDataController.blockGUI) return;
            checkGenderChange();

            index++;
            // Wraps to the first item; with a three-item list, index 2 becomes 3 and then 0.
            if (index == dictionary[lastGender].Count)
            {
                index = 0;
            }

            // The connector receives the newly selected item after every successful step.
            playerDataController.contrl.UpdateApperanceTemplate(GetEquippableItemTemplate());
        }

        public void Previous()
        {
            if (playerDataController.blockGUI) return;
            checkGenderChange();

            index--;
            if (index < 0)
            {
                index = dictionary[lastGender].Count - 1;
            }
            playerDataController.contrl.UpdateApperanceTemplate(GetEquippableItemTemplate());
        }

        //in case the player changes gender. called everywhere, because at the first moment of
        //dataprovider creation gender is MALE, and subsequent calls to Next(), Previous() or GetValue()
        //were completely messing up the textures
        private void checkGenderChange()
        {
            // Each gender has its own list, and the lists can differ in length. Index 2 in a
            // three-item male list would be out of range in a two-item female list, so the index
            // is reset to 0.
            if (lastGender != playerDataController.PlayerGender)
            {
                index = 0;
                lastGender = playerDataController.PlayerGender;
            }
        }

        internal void GenerateRandomValue()
        {
            checkGenderChange();

            List<EmulatedEquipableItem> list = dictionary[lastGender];

            // Random.Range with int arguments excludes the maximum, so the result is 0 to Count -
            // 1. The list must be non-empty, otherwise the indexing below throws.
            index = UnityEngine.Random.Range(0, list.Count);

            EmulatedEquipableItem item = list[index];
            UnityEngine.Debug.Log("Setting info: " + item.Appearance.DisplayName);
            // The choice is stored under the slot of the item's template; the connector is not
            // called here.
            playerDataController.EquippableItemTemplates[item.EquippableItemTemplate.Slot] = item;
        }

        internal void SetDefaultValue()
        {
            index = defaultIndex;
            // Unlike checkGenderChange, this takes the current gender without comparing it to
            // lastGender.
            lastGender = playerDataController.PlayerGender;

            EmulatedEquipableItem item = GetEquippableItemTemplate();
            // The default item is stored under the item's EquipSlot, replacing any earlier choice
            // for that slot.
            playerDataController.EquippableItemTemplates[item.EquipSlot] = item;

            playerDataController.EquippableItemTemplates[item.EquipSlot] = item;
        }

        private EmulatedEquipableItem GetEquippableItemTemplate()
        {
            return dictionary[lastGender][index];
        }

    }

    //------------ end data provider impl -------------

    //-----------  ValueChooser class -------------

    private class ValueChooser
    {
        private string label;
        private Properties props;
        /// <summary>
        /// The row index; it multiplies ChoosersDistance to find the chooser's vertical position.
        /// </summary>
        private int pos;


        private ValueChooserDataProvider dataProvider;

        /// <summary>
        /// The field is static, so one texture is shared by all choosers and read on the first
        /// draw. The right arrow reuses its size.
        /// </summary>
        private static Texture2D LeftArrowTexture;

        public ValueChooser(int pos, string label, Properties props, ValueChooserDataProvider dataProvider)
        {
            this.pos = pos;
            this.label = label;
            this.props = props;
            this.dataProvider = dataProvider;
        }

        public void Draw(float chooserWidth, float chooserHeight)
        {
            float x = props.Position.x - chooserWidth / 2;
            // For example, pos 2 gives Position.y + WindowContentYOffset + ChoosersSetDistance + 2
            // * ChoosersDistance.
            float y = props.Position.y + props.WindowContentYOffset + props.ChoosersSetDistance + props.ChoosersDistance * pos;

            //to aid in easy positioning of left and right arrow buttons set the y position
            //a bit to the side of the chooser
            Texture2D texture = GetLeftArrowTexture();
            // This centres the arrow buttons vertically on the chooser box.
            float arrowY = y + chooserHeight / 2 - texture.height / 2;

            //draw label
            GUI.Label(new Rect(x, y - props.LabelOffset, chooserWidth, 30), label, props.StyleNames.LabelStyle);

            //draw text box
            GUI.Label(new Rect(x, y, chooserWidth, chooserHeight), dataProvider.GetValue(), props.StyleNames.ChooserTextBoxStyle);

            //draw left and right buttons
            if (GUI.Button(new Rect(x - props.ArrowsDistance - texture.width, arrowY, texture.width, texture.height), string.Empty, props.StyleNames.LeftArrowButtonStyle)
                && !props.guiBlocked)
            {
                // A click acts only when guiBlocked is false; item and gender providers can still
                // refuse it through the controller's blockGUI.
                dataProvider.Previous();
            }
            if (GUI.Button(new Rect(x + chooserWidth + props.ArrowsDistance, arrowY, texture.width, texture.height), string.Empty, props.StyleNames.RightArrowButtonStyle)
                && !props.guiBlocked)
            {
                dataProvider.Next();
            }

        }

        private Texture2D GetLeftArrowTexture()
        {
            if (LeftArrowTexture == null)
            {
                LeftArrowTexture = GUI.skin.GetStyle(props.StyleNames.LeftArrowButtonStyle).normal.background;
            }
            return LeftArrowTexture;
        }
    }

    //-------------- end ValueChooser class -------------

    internal override void SetTemplates(PlayerDataController playerDataController, Dictionary<EquipSlot, Dictionary<Gender, List<EmulatedEquipableItem>>> templates)
    {
        // The providers are built in the order gender, hair, face, top, pants, which matches the
        // labels given below.
        ValueChooserDataProvider[] providers = CreateDataProviders(playerDataController, templates);

        if (popupMessage != string.Empty)
        {
            // Closing an open confirmation popup also removes its block; a block held by the error
            // popup stays.
            properties.guiBlocked = false;
        }
        popupMessage = string.Empty;
        Name = string.Empty;
        numOfChoosers = 0;
        // Arguments are evaluated left to right, so numOfChoosers is read as pos before the ++ in
        // the provider index. Each chooser therefore gets a matching row and provider from 0 to 4,
        // and the count ends at 5.
        choosers = new ValueChooser[]{
        new ValueChooser(numOfChoosers, "Gender", properties, providers[numOfChoosers++ ]),
        new ValueChooser(numOfChoosers, "Hair", properties, providers[numOfChoosers++]),
        new ValueChooser(numOfChoosers, "Face", properties, providers[numOfChoosers++]),
        new ValueChooser(numOfChoosers, "Top", properties, providers[numOfChoosers++]),
        new ValueChooser(numOfChoosers, "Pants", properties, providers[numOfChoosers++])
        };
    }

    private ValueChooserDataProvider[] CreateDataProviders(
        PlayerDataController playerDataContoller,
        Dictionary<EquipSlot, Dictionary<Gender, List<EmulatedEquipableItem>>> templates)
    {
        // templates must contain the HAIR, FACE, TOP and PANTS keys; otherwise the Dictionary
        // indexer throws KeyNotFoundException.
        GenderDataProvider genderDataProvider = new GenderDataProvider(playerDataContoller);

        EquippableItemTemplateDataProvider hairDataProvider =
            new EquippableItemTemplateDataProvider(playerDataContoller, templates[EquipSlot.HAIR]);

        EquippableItemTemplateDataProvider faceDataHolderProvider =
            new EquippableItemTemplateDataProvider(playerDataContoller, templates[EquipSlot.FACE]);

        EquippableItemTemplateDataProvider topDataHolderProvider =
            new EquippableItemTemplateDataProvider(playerDataContoller, templates[EquipSlot.TOP]);

        EquippableItemTemplateDataProvider pantsDataHolderProvider =
            new EquippableItemTemplateDataProvider(playerDataContoller, templates[EquipSlot.PANTS]);

        appDataProviders = new EquippableItemTemplateDataProvider[]{
            hairDataProvider, faceDataHolderProvider, topDataHolderProvider,
            pantsDataHolderProvider};

        return new ValueChooserDataProvider[]{
        genderDataProvider,
        hairDataProvider, faceDataHolderProvider, topDataHolderProvider,
            pantsDataHolderProvider};
    }

    internal override void ResetDefault()
    {
        // SetTemplates must run first, because appDataProviders is null until CreateDataProviders
        // fills it. The defaults are written straight into the controller, without calling the
        // connector.
        foreach (EquippableItemTemplateDataProvider provider in appDataProviders)
        {
            provider.SetDefaultValue();
        }
    }

    internal override void SetName(string name)
    {
        // This sets Name directly and does not apply the typing regex.
        this.Name = name;
    }

    internal override void OnCharacterCreationResult(CharacterCreationResult characterCreationResult)
    {
        // There is no default case, so results such as CREATED leave errorMessage unchanged. Any
        // message set here opens the error popup on the next OnGUI pass.
        switch (characterCreationResult)
        {
            case CharacterCreationResult.FAILED:
                errorMessage = ErrorPopupWindow.MsgServerError;
                break;
            case CharacterCreationResult.INVALID_NAME:
                errorMessage = ErrorPopupWindow.MsgInvalidName;
                break;
            case CharacterCreationResult.NAME_IS_USED:
                errorMessage = ErrorPopupWindow.MsgNameInUse;
                break;
            case CharacterCreationResult.NO_FREE_SLOTS:
                errorMessage = ErrorPopupWindow.MsgNoFreeSlots;
                break;
        }
    }

    internal override void PlayerCreationStarted(bool result)
    {
        // Only a false result unblocks the GUI; a true result keeps the block that was left after
        // Yes.
        if (!result)
        {
            properties.guiBlocked = false;
        }
    }
}
