/*
 * Describes popup windows as data. A PopupWindowTemplate owns a base template (position, size,
 * background, frame flags), an images template, prefab paths and ordered lists of message, button,
 * toggle-button and slider layout groups. Each group holds its own element templates in insertion
 * order. Callers build a window by constructing templates and calling the Add_ methods, then read
 * elements back through zero-based group and element indices. Textures load lazily from Resources
 * on first request and are kept for later calls. Default draw layers are 1 for the background, 3
 * for messages, 4 for buttons, 5 for toggles and 6 for sliders.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CalvoTra.DuelingBlades.Popup_Window.Options;
using CalvoTra.DuelingBlades.Facebook;

namespace CalvoTra.DuelingBlades.Popup_Window {

    /// <summary>
    /// One popup button: its ButtonOptionType id, a label, a gStyle string and an optional image
    /// path that is resolved only when image is first read.
    /// </summary>
    public class PopupButtonTemplate {
        public readonly ButtonOptionType id;
        public readonly string name;
        public readonly string gStyle;
        private string imagePath;
        private Texture2D cachedImage;

        public PopupButtonTemplate(ButtonOptionType id, string name, string imagePath, string gStyle) {
            this.id = id;
            this.name = name;
            this.imagePath = imagePath;
            this.gStyle = gStyle;
        }

        /// <summary>
        /// Loads on first read and caches the result. A null imagePath always yields null. The
        /// exact value "CREDITS" is not used as a resource path; PlatformService supplies the icon
        /// instead. The cache test is cachedImage == null, so a load that returns null is attempted
        /// again on every later read.
        /// </summary>
        public Texture2D image {
            get {
                if (this.cachedImage == null && this.imagePath != null) {
					if (this.imagePath == "CREDITS") {
						this.cachedImage = PlatformService.GetCreditsIcon();
					} else {
                    	this.cachedImage = (Texture2D)Resources.Load(this.imagePath, typeof(Texture2D));
					}
                }
                return this.cachedImage;
            }
        }
    }

    /// <summary>
    /// Identifies a GUI element by type and id and gives it a draw layer. Unless a layer is passed,
    /// the layer is the integer value of the element type, so every element of one type shares a
    /// layer. The id defaults to 0 when not given.
    /// </summary>
    public class PopupGUIElementTemplate {

        public readonly int id;
        public readonly PopupGUIElementType elementType;
        public readonly int layer;

        public PopupGUIElementTemplate (PopupGUIElementType elementType){
            this.elementType = elementType;
            this.layer = (int)elementType;
        }

        public PopupGUIElementTemplate (PopupGUIElementType elementType, int id){
            this.elementType = elementType;
            this.id = id;
            this.layer = (int)elementType;
        }

        /// <summary>
        /// Only this overload lets the layer differ from the element type's integer value.
        /// </summary>
        public PopupGUIElementTemplate (PopupGUIElementType elementType, int id, int layer){
            this.elementType = elementType;
            this.id = id;
            this.layer = layer;
        }

    }

    /// <summary>
    /// An image placed at x, y and scaled by widthScale and heightScale, with an option string and
    /// a draw layer. Its texture loads lazily through Get_Image.
    /// </summary>
    public class PopupImageTemplate
    {
        public readonly string imagePath;
        public readonly string option;

        public readonly float widthScale;
        public readonly float heightScale;

        public readonly float x;
        public readonly float y;

        public readonly int layer;

        private Texture2D image;
        /// <summary>
        /// Set after the first load attempt whether or not an asset was found. A missing asset
        /// therefore leaves image null, and later Get_Image calls do not retry.
        /// </summary>
        private bool is_imageLoaded = false;

        public PopupImageTemplate(float x, float y, float widthScale, float heightScale, string imagePath, string option, int layer){
            this.imagePath = imagePath;
            this.option = option;
            this.widthScale = widthScale;
            this.heightScale = heightScale;
            this.x = x;
            this.y = y;
            this.layer = layer;
        }

        /// <summary>
        /// Returns the cached texture and loads it only on the first call. Load_Image can be called
        /// earlier to preload.
        /// </summary>
        public Texture2D Get_Image() {
            if (is_imageLoaded == false) {
                Load_Image();
            }
            return image;
        }

        /// <summary>
        /// Reloads and overwrites image on every call. Resources.Load is untyped here and the
        /// result is cast to Texture2D, so an asset of another type at imagePath makes the cast
        /// throw.
        /// </summary>
        public void Load_Image() {
            image = (Texture2D)Resources.Load(imagePath);
            is_imageLoaded = true;
        }

        public bool Is_ImageLoaded() {
            return is_imageLoaded;
        }

    }

    /// <summary>
    /// One line of popup text, paired with a gStyle string.
    /// </summary>
    public class PopupMessageTemplate
    {
        public readonly string message;
        public readonly string gStyle;

        public PopupMessageTemplate(string message, string gStyle){
            this.message = message;
            this.gStyle = gStyle;
        }
    }

    /// <summary>
    /// One slider: option id, alignment type, current value and range. Its thumb and rail textures
    /// load lazily and independently, each behind its own loaded flag, with the same load-once rule
    /// as PopupImageTemplate.
    /// </summary>
    public class PopupSliderTemplate {

        public readonly SliderOptionType id;
        public readonly SliderAlignmentType type;
        /// <summary>
        /// The only mutable field, so the current position can be updated in place. The constructor
        /// stores it as given without comparing it to minValue or maxValue.
        /// </summary>
        public float value;
        public readonly float minValue;
        public readonly float maxValue;
        public readonly string thumbImagePath;
        private Texture2D thumbImage;
        private bool is_thumbImage_loaded = false;
        public readonly string railImagePath;
        private Texture2D railImage;
        private bool is_railImage_loaded = false;

        public PopupSliderTemplate(SliderOptionType id, SliderAlignmentType type, float value, float minValue, float maxValue, string thumbImagePath, string railImagePath) {
            this.id = id;
            this.type = type;
            this.value = value;
            this.minValue = minValue;
            this.maxValue = maxValue;
            this.thumbImagePath = thumbImagePath;
            this.railImagePath = railImagePath;
        }

        public Texture2D Get_ThumbImage(){
            if (is_thumbImage_loaded == false) {
                Load_ThumbImage();
            }
            return thumbImage;
        }

        public void Load_ThumbImage() {
            thumbImage = (Texture2D)Resources.Load(thumbImagePath);
            is_thumbImage_loaded = true;
        }

        public bool Is_ThumbImageLoaded() {
            return is_thumbImage_loaded;
        }

        public Texture2D Get_RailImage(){
            if (is_railImage_loaded == false) {
                Load_RailImage();
            }
            return railImage;
        }

        public void Load_RailImage() {
            railImage = (Texture2D)Resources.Load(railImagePath);
            is_railImage_loaded = true;
        }

        public bool Is_RailImageLoaded() {
            return is_railImage_loaded;
        }

    }

    /// <summary>
    /// One toggle button, with separate style names for its off and on states. is_on and
    /// is_disabled are plain mutable fields that start false, and nothing here changes them.
    /// </summary>
    public class PopupToggleButtonTemplate {
        public readonly ToggleButtonOptionType id;
        public readonly string name;
        public readonly string offGStyle;
        public readonly string onGStyle;
        public bool is_on;
        public bool is_disabled;

        public PopupToggleButtonTemplate(ToggleButtonOptionType id, string name, string offGStyle, string onGStyle) {
            this.id = id;
            this.name = name;
            this.offGStyle = offGStyle;
            this.onGStyle = onGStyle;
        }
    }

    /// <summary>
    /// The popup's frame: position, size, background image path and display flags. The overloads
    /// differ only in how many trailing bool flags they accept, and each omitted flag stays false.
    /// </summary>
    public class PopupWindowBaseTemplate {
        public readonly float width;
        public readonly float height;
        public readonly float x;
        public readonly float y;

        public readonly string bgImagePath;
        public readonly bool is_size_based_on_bg_image_size;
        /// <summary>
        /// Defaults to 1, and every constructor replaces it only for values above 1. For example, 0
        /// or -2 become 1, while 3 stays 3.
        /// </summary>
        public readonly int bgImageLayer = 1;

        public readonly bool is_disableFrame;
        public readonly bool is_buttonClose_disable;
        public readonly bool is_dimBackground_disable;

        private Texture2D bgImage;
        private bool is_bgImageLoaded = false;

        public PopupWindowBaseTemplate(float x, float y, float width, float height, string bgImagePath, int bgImageLayer) {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.bgImagePath = bgImagePath;

            if (bgImageLayer > 1) {
                this.bgImageLayer = bgImageLayer;
            }
        }

        public PopupWindowBaseTemplate(float x, float y, float width, float height, string bgImagePath, int bgImageLayer, bool is_size_based_on_bg_image_size) {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.bgImagePath = bgImagePath;

            if (bgImageLayer > 1) {
                this.bgImageLayer = bgImageLayer;
            }

            this.is_size_based_on_bg_image_size = is_size_based_on_bg_image_size;
        }

        public PopupWindowBaseTemplate(float x, float y, float width, float height, string bgImagePath, int bgImageLayer, bool is_size_based_on_bg_image_size, bool is_disableFrame) {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.bgImagePath = bgImagePath;

            if (bgImageLayer > 1) {
                this.bgImageLayer = bgImageLayer;
            }

            this.is_size_based_on_bg_image_size = is_size_based_on_bg_image_size;
            this.is_disableFrame = is_disableFrame;
        }

        public PopupWindowBaseTemplate(float x, float y, float width, float height, string bgImagePath, int bgImageLayer, bool is_size_based_on_bg_image_size, bool is_disableFrame, bool is_closeButton_disable) {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.bgImagePath = bgImagePath;

            if (bgImageLayer > 1) {
                this.bgImageLayer = bgImageLayer;
            }

            this.is_size_based_on_bg_image_size = is_size_based_on_bg_image_size;
            this.is_disableFrame = is_disableFrame;
            this.is_buttonClose_disable = is_closeButton_disable;
        }

        public PopupWindowBaseTemplate(float x, float y, float width, float height, string bgImagePath, int bgImageLayer, bool is_size_based_on_bg_image_size, bool is_disableFrame, bool is_closeButton_disable, bool is_dimBackground_disable) {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.bgImagePath = bgImagePath;

            if (bgImageLayer > 1) {
                this.bgImageLayer = bgImageLayer;
            }

            this.is_size_based_on_bg_image_size = is_size_based_on_bg_image_size;
            this.is_disableFrame = is_disableFrame;
            this.is_buttonClose_disable = is_closeButton_disable;
            this.is_dimBackground_disable = is_dimBackground_disable;
        }

        /// <summary>
        /// Only an exact empty string means there is no custom background. Any other path, null
        /// included, returns true.
        /// </summary>
        public bool Has_CustomBgImage() {
            if (bgImagePath == string.Empty) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The first call loads from bgImagePath and sets the flag. Later calls return the cached
        /// texture, even when it is null.
        /// </summary>
        public Texture2D Get_BgImage() {
            if (is_bgImageLoaded == false) {
                Load_BgImage();
            }
            return bgImage;
        }

        public void Load_BgImage() {
            bgImage = (Texture2D)Resources.Load(bgImagePath);
            is_bgImageLoaded = true;
        }

        public bool Is_BgImageLoaded() {
            return is_bgImageLoaded;
        }
    }

    /// <summary>
    /// A group of buttons sharing a layout string, area and gap, on default layer 4. The
    /// parameterless constructor leaves layout empty, so Is_Valid reports that group as invalid.
    /// </summary>
    public class PopupWindowButtonsTemplate {
        public readonly float x;
        public readonly float y;
        public readonly float width;
        public readonly float height;
        public readonly float gap;
        public readonly string layout = string.Empty;
        public readonly int layer = 4;

        private List<PopupButtonTemplate> popupButtons = new List<PopupButtonTemplate>();

        public PopupWindowButtonsTemplate(){}

        public PopupWindowButtonsTemplate(string layout, float x, float y, float width, float height, float gap){
            this.layout = layout;
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.gap = gap;
        }

        public PopupWindowButtonsTemplate(string layout, float x, float y, float width, float height, float gap, int layer){
            this.layout = layout;
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.gap = gap;
            this.layer = layer;
        }

        public void Add_ButtonTemplate(PopupButtonTemplate buttonTemplate){
            popupButtons.Add(buttonTemplate);
        }

        /// <summary>
        /// id is a position in insertion order, not the button's ButtonOptionType id. An index
        /// outside 0 to count minus one makes the list indexer throw.
        /// </summary>
        public PopupButtonTemplate Get_PopupButtonTemplate(int id){
            return popupButtons[id];
        }

        public int Get_PopupButtonsCount() {
            return popupButtons.Count;
        }

        /// <summary>
        /// True only when a non-empty layout string was given. The button count is not checked, so
        /// a valid group may hold no buttons.
        /// </summary>
        public bool Is_Valid() {
            return (layout != string.Empty);
        }

    }

    /// <summary>
    /// An ordered collection of images with no shared layout. Unlike the other groups, it is valid
    /// only when it holds at least one image.
    /// </summary>
    public class PopupWindowImagesTemplate
    {

        private List<PopupImageTemplate> popupImages = new List<PopupImageTemplate>();

        public PopupWindowImagesTemplate(){}

        public void Add_ImageTemplate(PopupImageTemplate imageTemplate){
            popupImages.Add(imageTemplate);
        }

        public PopupImageTemplate Get_PopupImageTemplate(int id){
            return popupImages[id];
        }

        public int Get_PopupImagesCount() {
            return popupImages.Count;
        }

        public bool Is_Valid() {
            return (popupImages.Count > 0);
        }

    }

    /// <summary>
    /// A message group with layout, area, gap and default layer 3. popupMessages is public because
    /// PopupWindowTemplate reads and replaces its entries directly when locating and swapping
    /// messages.
    /// </summary>
    public class PopupWindowMessagesTemplate {
        public readonly float x;
        public readonly float y;
        public readonly float width;
        public readonly float height;
        public readonly float gap;
        public readonly string layout = string.Empty;
        public readonly int layer = 3;

        public List<PopupMessageTemplate> popupMessages = new List<PopupMessageTemplate>();

        public PopupWindowMessagesTemplate(){}

        public PopupWindowMessagesTemplate(string layout, float x, float y, float width, float height, float gap){
            this.layout = layout;
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.gap = gap;
        }

        public PopupWindowMessagesTemplate(string layout, float x, float y, float width, float height, float gap, int layer){
            this.layout = layout;
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.gap = gap;
            this.layer = layer;
        }

        public void Add_MessageTemplate(PopupMessageTemplate messageTemplate){
            popupMessages.Add(messageTemplate);
        }

        public PopupMessageTemplate Get_PopupMessageTemplate(int id){
            return popupMessages[id];
        }

        public int Get_PopupMessagesCount() {
            return popupMessages.Count;
        }

        public bool Is_Valid() {
            return (layout != string.Empty);
        }

    }

    /// <summary>
    /// A slider group on default layer 6. It has no parameterless constructor, so every slider
    /// group receives a layout argument.
    /// </summary>
    public class PopupWindowSlidersTemplate {
        public readonly float x;
        public readonly float y;
        public readonly float width;
        public readonly float height;
        public readonly float gap;
        public readonly string layout = string.Empty;
        public readonly int layer = 6;

        private List<PopupSliderTemplate> popupSliders = new List<PopupSliderTemplate>();

        public PopupWindowSlidersTemplate(string layout, float x, float y, float width, float height, float gap){
            this.layout = layout;
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.gap = gap;
        }

        public PopupWindowSlidersTemplate(string layout, float x, float y, float width, float height, float gap, int layer){
            this.layout = layout;
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.gap = gap;
            this.layer = layer;
        }

        public void Add_SliderTemplate(PopupSliderTemplate sliderTemplate){
            popupSliders.Add(sliderTemplate);
        }

        public PopupSliderTemplate Get_PopupSliderTemplate(int id){
            return popupSliders[id];
        }

        public int Get_PopupSlidersCount() {
            return popupSliders.Count;
        }

        public bool Is_Valid() {
            return (layout != string.Empty);
        }

    }

    /// <summary>
    /// Root of a popup description. id, baseTemplate, imagesTemplate and PrefabPaths are fixed at
    /// construction. The four layout-group lists grow through the Add_ methods and keep insertion
    /// order, and that order is the index every getter uses.
    /// </summary>
    public class PopupWindowTemplate {

        public readonly int id;
        public readonly PopupWindowBaseTemplate baseTemplate;
        public readonly PopupWindowImagesTemplate imagesTemplate;
        public readonly List<string> PrefabPaths;

        private List<PopupWindowMessagesTemplate> messagesLayoutGroup = new List<PopupWindowMessagesTemplate>();
        private List<PopupWindowButtonsTemplate> buttonsLayoutGroup = new List<PopupWindowButtonsTemplate>();
        private List<PopupWindowToggleButtonsTemplate> toggleButtonsLayoutGroup = new List<PopupWindowToggleButtonsTemplate>();
        private List<PopupWindowSlidersTemplate> slidersLayoutGroup = new List<PopupWindowSlidersTemplate>();

        /// <summary>
        /// Leaves baseTemplate, imagesTemplate and PrefabPaths null, id at 0, and all four group
        /// lists empty.
        /// </summary>
        public PopupWindowTemplate() { }

        public PopupWindowTemplate(int id, PopupWindowBaseTemplate baseTemplate, PopupWindowImagesTemplate imagesTemplate, List<string> prefabPaths) {
            this.id = id;
            this.baseTemplate = baseTemplate;
            this.imagesTemplate = imagesTemplate;
            this.PrefabPaths = prefabPaths;
        }

        public void Add_MessagesLayoutGroup(PopupWindowMessagesTemplate messagesLayout) {
            messagesLayoutGroup.Add(messagesLayout);
        }

        public int Get_Count_MessagesLayoutGroup() {
            return messagesLayoutGroup.Count;
        }

        /// <summary>
        /// Builds a new list of every message, group by group in insertion order. For groups
        /// holding two and three messages, the result has five entries, and the second group's
        /// first message sits at index 2.
        /// </summary>
        public IEnumerable<PopupMessageTemplate> Get_All_PopupMessageTemplates() {
            List<PopupMessageTemplate> popupMessageTemplates = new List<PopupMessageTemplate>();

            foreach (PopupWindowMessagesTemplate popupWindowMessagesTemplate in this.messagesLayoutGroup) {
                popupMessageTemplates.AddRange(popupWindowMessagesTemplate.popupMessages);
            }

            return popupMessageTemplates;
        }

        public bool Has_Messages() {
            return (Get_Count_MessagesLayoutGroup() > 0);
        }

        public PopupWindowMessagesTemplate Get_MessagesLayout(int id) {
            return messagesLayoutGroup[id];
        }

        public PopupMessageTemplate Get_PopupMessageTemplate(int id_layoutGroup, int id_messageTemplate){
            return messagesLayoutGroup[id_layoutGroup].Get_PopupMessageTemplate(id_messageTemplate);
        }

        /// <summary>
        /// Finds the group holding the message, comparing by reference. If no group holds it, the
        /// loop runs out and the group count is returned, which is one past the last valid index.
        /// </summary>
        public int Get_Id_MessageLayoutGroup(PopupMessageTemplate messageTemplate) {
            int messagesLayoutGroupId = 0;

            for (messagesLayoutGroupId = 0; messagesLayoutGroupId < this.messagesLayoutGroup.Count; ++messagesLayoutGroupId) {
                foreach (PopupMessageTemplate popupMessageTemplate in this.messagesLayoutGroup[messagesLayoutGroupId].popupMessages) {
                    if (messageTemplate == popupMessageTemplate) {
                        return messagesLayoutGroupId;
                    }
                }
            }

            return messagesLayoutGroupId;
        }

        /// <summary>
        /// Returns the message's position inside its own group, restarting at 0 for each group.
        /// When the message is not found, the result is the size of the last group, or 0 with no
        /// groups. For groups of sizes 2 and 3, a message that is not present gives 3.
        /// </summary>
        public int Get_Id_MessageTemplate(PopupMessageTemplate messageTemplate) {
            int messageTemplateId = 0;

            foreach (PopupWindowMessagesTemplate popupWindowMessagesTemplate in this.messagesLayoutGroup) {
                messageTemplateId = 0;

                foreach (PopupMessageTemplate popupMessageTemplate in popupWindowMessagesTemplate.popupMessages) {
                    if (messageTemplate == popupMessageTemplate) {
                        return messageTemplateId;
                    }

                    ++messageTemplateId;
                }
            }

            return messageTemplateId;
        }

        /// <summary>
        /// Replaces an entry in place using a group index and a message index, such as those
        /// returned by Get_Id_MessageLayoutGroup and Get_Id_MessageTemplate. Both indices must be
        /// in range, or the list indexer throws.
        /// </summary>
        public void Set_PopupMessageTemplate(PopupMessageTemplate messageTemplate, int id_layoutGroup, int id_messageTemplate){
            messagesLayoutGroup[id_layoutGroup].popupMessages[id_messageTemplate] = messageTemplate;
        }

        public void Add_ButtonsLayoutGroup(PopupWindowButtonsTemplate buttonsLayout) {
            buttonsLayoutGroup.Add(buttonsLayout);
        }

        public int Get_Count_ButtonsLayoutGroup() {
            return buttonsLayoutGroup.Count;
        }

        public bool Has_Buttons() {
            return (Get_Count_ButtonsLayoutGroup() > 0);
        }

        public PopupWindowButtonsTemplate Get_ButtonsLayout(int id) {
            return buttonsLayoutGroup[id];
        }

        /// <summary>
        /// The &amp;&amp; operators short-circuit, so the indexer is reached only once id is below
        /// the count. The result also requires that group's layout to be non-empty.
        /// </summary>
        public bool ValidateButtonLayout(int id) {
            return (buttonsLayoutGroup.Count > 0) && (id < buttonsLayoutGroup.Count) && (buttonsLayoutGroup[id].Is_Valid());
        }


        public void Add_ToggleButtonsLayoutGroup(PopupWindowToggleButtonsTemplate toggleButtonsLayout) {
            toggleButtonsLayoutGroup.Add(toggleButtonsLayout);
        }

        public int Get_Count_ToggleButtonsLayoutGroup() {
            return toggleButtonsLayoutGroup.Count;
        }

        public bool Has_ToggleButtons() {
            return (Get_Count_ToggleButtonsLayoutGroup() > 0);
        }

        public PopupWindowToggleButtonsTemplate Get_ToggleButtonsLayout(int id) {
            return toggleButtonsLayoutGroup[id];
        }

        /// <summary>
        /// Indexes first by group, then by toggle position inside that group; both are zero-based
        /// list positions, as in Get_PopupSliderTemplate.
        /// </summary>
        public PopupToggleButtonTemplate Get_PopupToggleButtonTemplate(int id_layoutGroup, int id_toggleButtonTemplate) {
            return toggleButtonsLayoutGroup[id_layoutGroup].Get_PopupToggleButtonTemplate(id_toggleButtonTemplate);
        }


        public void Add_SlidersLayoutGroup(PopupWindowSlidersTemplate slidersLayout) {
            slidersLayoutGroup.Add(slidersLayout);
        }

        public int Get_Count_SlidersLayoutGroup() {
            return slidersLayoutGroup.Count;
        }

        public bool Has_Sliders() {
            return (Get_Count_SlidersLayoutGroup() > 0);
        }

        public PopupWindowSlidersTemplate Get_SlidersLayout(int id) {
            return slidersLayoutGroup[id];
        }

        public PopupSliderTemplate Get_PopupSliderTemplate(int id_layoutGroup, int id_sliderTemplate) {
            return slidersLayoutGroup[id_layoutGroup].Get_PopupSliderTemplate(id_sliderTemplate);
        }

    }

    /// <summary>
    /// A toggle group with layout, area, gap and default layer 5. The is_select_toggle overloads
    /// also record an initially selected option type.
    /// </summary>
    public class PopupWindowToggleButtonsTemplate {
        public readonly float x;
        public readonly float y;
        public readonly float width;
        public readonly float height;
        public readonly float gap;
        public readonly bool is_select_toggle;
        /// <summary>
        /// These two fields are separate. Constructors set the option type but leave the index at
        /// 0, nothing here links them, and only the index is read when fetching the current
        /// selection.
        /// </summary>
        public ToggleButtonOptionType currentSelectedToggleButton;
        public int currentSelectedToggleButtonId = 0;
        public readonly string layout = string.Empty;
        public readonly int layer = 5;

        private List<PopupToggleButtonTemplate> popupToggleButtons = new List<PopupToggleButtonTemplate>();

        public PopupWindowToggleButtonsTemplate() { }

        public PopupWindowToggleButtonsTemplate(string layout, float x, float y, float width, float height, float gap){
            this.layout = layout;
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.gap = gap;
        }

        public PopupWindowToggleButtonsTemplate(string layout, float x, float y, float width, float height, float gap, int layer){
            this.layout = layout;
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.gap = gap;
            this.layer = layer;
        }

        public PopupWindowToggleButtonsTemplate(string layout, float x, float y, float width, float height, float gap, bool is_select_toggle, ToggleButtonOptionType currentSelectedToggleButton) {
            this.layout = layout;
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.gap = gap;
            this.is_select_toggle = is_select_toggle;
            this.currentSelectedToggleButton = currentSelectedToggleButton;
        }

        public PopupWindowToggleButtonsTemplate(string layout, float x, float y, float width, float height, float gap, bool is_select_toggle, ToggleButtonOptionType currentSelectedToggleButton, int layer) {
            this.layout = layout;
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.gap = gap;
            this.is_select_toggle = is_select_toggle;
            this.currentSelectedToggleButton = currentSelectedToggleButton;
            this.layer = layer;
        }

        public void Add_ToggleButtonTemplate(PopupToggleButtonTemplate toggleButtonTemplate) {
            popupToggleButtons.Add(toggleButtonTemplate);
        }

        public PopupToggleButtonTemplate Get_PopupToggleButtonTemplate(int id){
            return popupToggleButtons[id];
        }

        /// <summary>
        /// Reads by currentSelectedToggleButtonId, so with the default 0 it returns the first
        /// toggle added, and it throws on an empty group.
        /// </summary>
        public PopupToggleButtonTemplate Get_CurrentSelected_PopupToggleButtonTemplate() {
            return this.popupToggleButtons[this.currentSelectedToggleButtonId];
        }

        public int Get_PopupToggleButtonsCount() {
            return popupToggleButtons.Count;
        }

        public bool Is_Valid() {
            return (layout != string.Empty);
        }

    }

}
