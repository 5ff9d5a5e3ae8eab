/*
 * Loads popup window templates from the XML resource StaticData/popup_windows and keeps them in a
 * dictionary keyed by the integer value of each window's Popup id. parseXml walks each
 * popup_window element and reads its base geometry and flags, an optional popup_images list and an
 * optional prefabs list. It stores the resulting PopupWindowTemplate first and only then parses
 * layout_groups, because every group parser looks the stored template up by id and appends to it.
 * Each layout group is sent by its type attribute to a message, button, slider or toggle-button
 * builder. Reload empties the dictionary and loads again with a new parser.
 */
using System.Collections.Generic;

using CalvoTra.UnityCommons.XML;

using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Popup_Window.Options;

namespace CalvoTra.DuelingBlades.DataContainers
{
    public class PopupWindowTemplateDataImpl: XMLDataImpl, PopupWindowTemplateData
    {
        /// <summary>
        /// Keyed by the Popup enum id cast to int. parseXml fills it, and the layout-group parsers
        /// later add groups to the entries it holds.
        /// </summary>
        readonly Dictionary<int, PopupWindowTemplate> popupWindowTemplates = new Dictionary<int, PopupWindowTemplate>();
        
        /// <summary>
        /// The parser is handed to the base class, which reads the file named by GetXmlFilePath.
        /// </summary>
        public PopupWindowTemplateDataImpl(XMLParser xmlParser)
            : base(xmlParser)
        {
        }

        /// <summary>
        /// Resource path returned by GetXmlFilePath. The constants below are element and attribute
        /// names, and short names such as "x" or "id" repeat because each applies to a different
        /// element.
        /// </summary>
        static readonly string POPUPWINDOW_TEMPLATE_DATA_XML_FILE = "StaticData/popup_windows";
        static readonly string POPUPWINDOW_FIELD_NODE_NAME = "popup_window";
        static readonly string ID_ATTRIBUTE_NAME = "id";
        static readonly string WIDTH_ATTRIBUTE_NAME = "width";
        static readonly string HEIGHT_ATTRIBUTE_NAME = "height";
        static readonly string X_ATTRIBUTE_NAME = "x";
		static readonly string Y_ATTRIBUTE_NAME = "y";
        static readonly string IS_SIZE_BASED_ON_BG_IMAGE_SIZE_ATTRIBUTE_NAME = "is_size_based_on_bg_image_size";
        static readonly string POPUP_BG_IMAGE_ATTRIBUTE_NAME = "popup_bg_image";
        static readonly string POPUP_BG_LAYER_ATTRIBUTE_NAME = "popup_bg_layer";
        static readonly string IS_DISABLE_FRAME_ATTRIBUTE_NAME = "is_disableFrame";
        static readonly string IS_CLOSE_BUTTON_DISABLE_ATTRIBUTE_NAME = "is_closeButton_disable";
        static readonly string IS_DIM_BACKGROUND_DISABLE_ATTRIBUTE_NAME = "is_dimBackground_disable";

        /// <summary>
        /// Names inside a popup_window's layout_groups block; layer, gap, is_select_toggle and
        /// default_selected_toggle are optional, while layout, x, y, width, height and type are
        /// read unconditionally.
        /// </summary>
        static readonly string LAYOUT_GROUPS_FIELD_NODE_NAME = "layout_groups";
        static readonly string LAYOUT_GROUP_FIELD_NODE_NAME = "layout_group";
        static readonly string LAYOUT_GROUP_LAYOUT_ATTRIBUTE_NAME = "layout";
        static readonly string LAYOUT_GROUP_X_ATTRIBUTE_NAME = "x";
        static readonly string LAYOUT_GROUP_Y_ATTRIBUTE_NAME = "y";
        static readonly string LAYOUT_GROUP_WIDTH_ATTRIBUTE_NAME = "width";
        static readonly string LAYOUT_GROUP_HEIGHT_ATTRIBUTE_NAME = "height";
        static readonly string LAYOUT_GROUP_LAYER_ATTRIBUTE_NAME = "layer";
        static readonly string LAYOUT_GROUP_TYPE_ATTRIBUTE_NAME = "type";
        static readonly string LAYOUT_GROUP_GAP_ATTRIBUTE_NAME = "gap";
        static readonly string LAYOUT_GROUP_IS_SELECTED_TOGGLE_ATTRIBUTE_NAME = "is_select_toggle";
        static readonly string LAYOUT_GROUP_DEFAULT_SELECTED_TOGGLE_ATTRIBUTE_NAME = "default_selected_toggle";

        /// <summary>
        /// Children of a MESSAGE layout group; both attributes are read without a presence check.
        /// </summary>
        static readonly string POPUP_MESSAGE_FIELD_NODE_NAME = "popup_message";
        static readonly string POPUP_MESSAGE_MESSAGE_ATTRIBUTE_NAME = "message";
        static readonly string POPUP_MESSAGE_GSTYLE_ATTRIBUTE_NAME = "gStyle";

        /// <summary>
        /// Children of a BUTTON layout group; id must parse as ButtonOptionType.
        /// </summary>
        static readonly string POPUP_BUTTON_FIELD_NODE_NAME = "popup_button";
        static readonly string POPUP_BUTTON_ID_ATTRIBUTE_NAME = "id";
        static readonly string POPUP_BUTTON_NAME_ATTRIBUTE_NAME = "name";
        static readonly string POPUP_BUTTON_GSTYLE_ATTRIBUTE_NAME = "gStyle";

        /// <summary>
        /// Children of a TOGGLE_BUTTON layout group; every one of these attributes is read without
        /// a presence check.
        /// </summary>
        static readonly string POPUP_TOGGLE_BUTTON_FIELD_NODE_NAME = "popup_toggleButton";
        static readonly string POPUP_TOGGLE_BUTTON_ID_ATTRIBUTE_NAME = "id";
        static readonly string POPUP_TOGGLE_BUTTON_NAME_ATTRIBUTE_NAME = "name";
        static readonly string POPUP_TOGGLE_BUTTON_OFF_GSTYLE_ATTRIBUTE_NAME = "offGStyle";
        static readonly string POPUP_TOGGLE_BUTTON_ON_GSTYLE_ATTRIBUTE_NAME = "onGStyle";


        /// <summary>
        /// Children of a SLIDER layout group; the two image path attributes are optional and the
        /// rest are read unconditionally.
        /// </summary>
        static readonly string POPUP_SLIDER_FIELD_NODE_NAME = "popup_slider";
        static readonly string POPUP_SLIDER_ID_ATTRIBUTE_NAME = "id";
        static readonly string POPUP_SLIDER_TYPE_ATTRIBUTE_NAME = "type";
        static readonly string POPUP_SLIDER_VALUE_ATTRIBUTE_NAME = "value";
        static readonly string POPUP_SLIDER_MIN_VALUE_ATTRIBUTE_NAME = "minValue";
        static readonly string POPUP_SLIDER_MAX_VALUE_ATTRIBUTE_NAME = "maxValue";
        static readonly string POPUP_SLIDER_THUMB_IMAGE_PATH_ATTRIBUTE_NAME = "thumbImagePath";
        static readonly string POPUP_SLIDER_RAIL_IMAGE_PATH_ATTRIBUTE_NAME = "railImagePath";

        /// <summary>
        /// The popup_images block. Buttons also reuse the imagePath name for their optional image.
        /// </summary>
        static readonly string POPUP_IMAGES_FIELD_NODE_NAME = "popup_images";
        static readonly string POPUP_IMAGE_FIELD_NODE_NAME = "popup_image";
        static readonly string POPUP_IMAGE_IMAGE_PATH_ATTRIBUTE_NAME = "imagePath";
        static readonly string POPUP_IMAGE_WIDTH_SCALE_ATTRIBUTE_NAME = "widthScale";
        static readonly string POPUP_IMAGE_HEIGHT_SCALE_ATTRIBUTE_NAME = "heightScale";
        static readonly string POPUP_IMAGE_X_ATTRIBUTE_NAME = "x";
        static readonly string POPUP_IMAGE_Y_ATTRIBUTE_NAME = "y";
        static readonly string POPUP_IMAGE_LAYER_ATTRIBUTE_NAME = "layer";
        static readonly string POPUP_IMAGE_OPTION_ATTRIBUTE_NAME = "option";

        /// <summary>
        /// Optional prefabs block; each prefab child contributes its path attribute in document
        /// order.
        /// </summary>
        static readonly string ATTR_PREFABS_NAME = "prefabs";
        static readonly string ATTR_PREFAB_NAME = "prefab";
        static readonly string ATTR_PREFAB_PATH_NAME = "path";

        /// <summary>
        /// Returns the live dictionary itself, not a copy, so Reload's Clear and refill are visible
        /// through any reference a caller keeps.
        /// </summary>
        public Dictionary<int, PopupWindowTemplate> PopupWindowTemplates
        {
            get
            {
                return this.popupWindowTemplates;
            }
        }

        /// <summary>
        /// Supplies the base XMLDataImpl with the resource to load.
        /// </summary>
        protected override string GetXmlFilePath()
        {
            return POPUPWINDOW_TEMPLATE_DATA_XML_FILE;
        }

        /// <summary>
        /// Clearing first drops templates whose ids are no longer in the file. Without it, stale
        /// entries would survive alongside the reloaded ones.
        /// </summary>
        public void Reload()
        {
            this.popupWindowTemplates.Clear();
            // A new parser replaces the one given to the constructor before the base load runs
            // again.
            this.xmlParser = new XMLParser();
            base.LoadXMLData();
        }

        /// <summary>
        /// Builds one PopupWindowTemplate per popup_window child of the root. A later element with
        /// the same id replaces the earlier entry through the dictionary indexer, and then receives
        /// its own layout groups.
        /// </summary>
        protected override void parseXml(XMLElement rootElement)
        {
            // Popup Window 항목들에 대해
            foreach(var popupWindowField in rootElement.GetChildren(POPUPWINDOW_FIELD_NODE_NAME))
            {
                // Popup Window ID
                Popup windowId = popupWindowField.AttributesMap[ID_ATTRIBUTE_NAME].EnumValue<Popup>();

                // Popup Window 기본 템플릿 세팅
                PopupWindowBaseTemplate popupWindowBaseTemplate = this.Get_PopupWindowBaseTemplate(popupWindowField);

                // Popup Window 이미지 템플릿 세팅
                PopupWindowImagesTemplate popupWindowImagesTemplate = this.Get_PopupWindowImagesTemplate(popupWindowField);

                // Popup Window prefab 템플릿 세팅
                XMLElement prefabs = ((XMLElement)popupWindowField).GetChild(ATTR_PREFABS_NAME);
                // The list is always created, so a window with no prefabs block gets an empty list
                // rather than null.
                List<string> prefabPaths = new List<string>();
                if (prefabs != null)
                {
                    this.getPrefabPaths(prefabs, ref prefabPaths);
                }

                // Popup Window 템플릿 세팅
                PopupWindowTemplate popupWindowTemplate = new PopupWindowTemplate((int)windowId, popupWindowBaseTemplate, popupWindowImagesTemplate, prefabPaths);
                // This store must happen before ParseXml_LayoutGroups, because the Parse_* helpers
                // index popupWindowTemplates[id] to add groups.
                this.PopupWindowTemplates[(int)windowId] = popupWindowTemplate;

                // 레이아웃 그룹들에 대해서 파싱
                this.ParseXml_LayoutGroups(popupWindowField, (int)windowId);
            }
        }

        /// <summary>
        /// Appends each prefab's path to the caller's list in document order. A prefab element
        /// without a path attribute is read without a check.
        /// </summary>
        private void getPrefabPaths(XMLElement xmlElement, ref List<string> prefabPaths)
        {
            foreach (var prefab in xmlElement.GetChildren(ATTR_PREFAB_NAME))
            {
                prefabPaths.Add(prefab.AttributesMap[ATTR_PREFAB_PATH_NAME].value);
            }
        }

        /// <summary>
        /// x, y, width and height are required. The remaining attributes are optional: a missing bg
        /// image gives an empty path, a missing bg layer gives -1, and each missing flag gives
        /// false.
        /// </summary>
        private PopupWindowBaseTemplate Get_PopupWindowBaseTemplate(XMLNode node)
        {
            // Size X, Y
            float x = node.AttributesMap[X_ATTRIBUTE_NAME].FloatValue();
            // x and y are the window position; the two lines below read the size.
            float y = node.AttributesMap[Y_ATTRIBUTE_NAME].FloatValue();
            
            // Size Width, Height
            float width = node.AttributesMap[WIDTH_ATTRIBUTE_NAME].FloatValue();
            float height = node.AttributesMap[HEIGHT_ATTRIBUTE_NAME].FloatValue();

            // bg image
            string bgImagePath = string.Empty;
            // A missing popup_bg_image attribute leaves the path as string.Empty.
            if(node.AttributesMap.ContainsKey(POPUP_BG_IMAGE_ATTRIBUTE_NAME))
            {
                bgImagePath = node.AttributesMap[POPUP_BG_IMAGE_ATTRIBUTE_NAME].value;
            }

            // bg image 레이어
            int imageLayer = -1;
            // -1 is kept when the attribute is absent.
            if(node.AttributesMap.ContainsKey(POPUP_BG_LAYER_ATTRIBUTE_NAME))
            {
                imageLayer = node.AttributesMap[POPUP_BG_LAYER_ATTRIBUTE_NAME].IntValue();
            }

            // bg image 를 기반으로 창의 크기를 결정할 것인가
            bool isSizeBasedOnBgImageSize = false;
            // A flag is true only for the exact strings "yes", "Yes" or "YES". For example,
            // is_size_based_on_bg_image_size="Yes" gives true, while "yES", "true" or "1" all
            // leave it false. The three flags below follow the same rule.
            if(node.AttributesMap.ContainsKey(IS_SIZE_BASED_ON_BG_IMAGE_SIZE_ATTRIBUTE_NAME))
            {
                if(
                    node.AttributesMap[IS_SIZE_BASED_ON_BG_IMAGE_SIZE_ATTRIBUTE_NAME].value == "yes" ||
                    node.AttributesMap[IS_SIZE_BASED_ON_BG_IMAGE_SIZE_ATTRIBUTE_NAME].value == "Yes" ||
                    node.AttributesMap[IS_SIZE_BASED_ON_BG_IMAGE_SIZE_ATTRIBUTE_NAME].value == "YES"
                )
                {
                    isSizeBasedOnBgImageSize = true;
                }
            }

            // popup의 기본 frame 이미지를 disable할 것인가
            bool isDisableFrame = false;
            // Same yes/Yes/YES rule as above, here for is_disableFrame.
            if(node.AttributesMap.ContainsKey(IS_DISABLE_FRAME_ATTRIBUTE_NAME))
            {
                if(
                     node.AttributesMap[IS_DISABLE_FRAME_ATTRIBUTE_NAME].value == "yes" ||
                     node.AttributesMap[IS_DISABLE_FRAME_ATTRIBUTE_NAME].value == "Yes" ||
                     node.AttributesMap[IS_DISABLE_FRAME_ATTRIBUTE_NAME].value == "YES"
                )
                {
                    isDisableFrame = true;
                }
            }

            // popup close button을 disable할 것인가
            bool isCloseButtonDisable = false;
            // Same yes/Yes/YES rule, here for is_closeButton_disable.
            if(node.AttributesMap.ContainsKey(IS_CLOSE_BUTTON_DISABLE_ATTRIBUTE_NAME))
            {
                if(
                     node.AttributesMap[IS_CLOSE_BUTTON_DISABLE_ATTRIBUTE_NAME].value == "yes" ||
                     node.AttributesMap[IS_CLOSE_BUTTON_DISABLE_ATTRIBUTE_NAME].value == "Yes" ||
                     node.AttributesMap[IS_CLOSE_BUTTON_DISABLE_ATTRIBUTE_NAME].value == "YES"
                )
                {
                    isCloseButtonDisable = true;
                }
            }

            // popup creation 후 Dim Background 기능을 disable할 것인가
            bool isDimBackgroundDisable = false;
            // Same yes/Yes/YES rule, here for is_dimBackground_disable.
            if(node.AttributesMap.ContainsKey(IS_DIM_BACKGROUND_DISABLE_ATTRIBUTE_NAME))
            {
                if(
                     node.AttributesMap[IS_DIM_BACKGROUND_DISABLE_ATTRIBUTE_NAME].value == "yes" ||
                     node.AttributesMap[IS_DIM_BACKGROUND_DISABLE_ATTRIBUTE_NAME].value == "Yes" ||
                     node.AttributesMap[IS_DIM_BACKGROUND_DISABLE_ATTRIBUTE_NAME].value == "YES"
                )
                {
                    isDimBackgroundDisable = true;
                }
            }

            // Constructor argument order is position, size, bg image, layer, then the four flags
            // in the order they were read.
            return new PopupWindowBaseTemplate(x, y, width, height, bgImagePath, imageLayer, 
                isSizeBasedOnBgImageSize, isDisableFrame, isCloseButtonDisable, isDimBackgroundDisable
            );
        }

        /// <summary>
        /// Collects every popup_image under an optional popup_images child into one
        /// PopupWindowImagesTemplate.
        /// </summary>
        private PopupWindowImagesTemplate Get_PopupWindowImagesTemplate(XMLNode node)
        {
            XMLElement popupWindowField = (XMLElement)node;


            // With no popup_images child, an empty images template is returned, so callers never
            // receive null.
            if(popupWindowField.ContainsChild(POPUP_IMAGES_FIELD_NODE_NAME) == false)
            {
                return new PopupWindowImagesTemplate();
            }
                

            XMLElement popupImagesField = popupWindowField.GetChild(POPUP_IMAGES_FIELD_NODE_NAME);
            PopupWindowImagesTemplate popupWindowImagesTemplate = new PopupWindowImagesTemplate();

            // Only the first popup_images child found by GetChild is read.
            if(popupImagesField != null)
            {
                // For each image, imagePath, widthScale, heightScale, x, y and layer are required;
                // only option may be omitted.
                foreach(var popupImageField in popupImagesField.GetChildren(POPUP_IMAGE_FIELD_NODE_NAME))
                {
                    // image 경로
                    string imagePath = popupImageField.AttributesMap[POPUP_IMAGE_IMAGE_PATH_ATTRIBUTE_NAME].value;

                    // 이미지 X 스케일
                    float widthScale = popupImageField.AttributesMap[POPUP_IMAGE_WIDTH_SCALE_ATTRIBUTE_NAME].FloatValue();
                    
                    // 이미지 Y 스케일
                    float heightScale = popupImageField.AttributesMap[POPUP_IMAGE_HEIGHT_SCALE_ATTRIBUTE_NAME].FloatValue();

                    // 배치될 X 위치
                    float x = popupImageField.AttributesMap[POPUP_IMAGE_X_ATTRIBUTE_NAME].FloatValue();

                    // 배치될 Y 위치
                    float y = popupImageField.AttributesMap[POPUP_IMAGE_Y_ATTRIBUTE_NAME].FloatValue();

                    // 레이어
                    int layer = popupImageField.AttributesMap[POPUP_IMAGE_LAYER_ATTRIBUTE_NAME].IntValue();

                    // popup image mode
                    string option = string.Empty;
                    // Without an option attribute, the image option is an empty string.
                    if(popupImageField.AttributesMap.ContainsKey(POPUP_IMAGE_OPTION_ATTRIBUTE_NAME))
                    {
                        option = popupImageField.AttributesMap[POPUP_IMAGE_OPTION_ATTRIBUTE_NAME].value;
                    }

                    // 리스트에 추가
                    popupWindowImagesTemplate.Add_ImageTemplate(new PopupImageTemplate(
                        x, y, widthScale, heightScale, imagePath, option, layer));
                }
            }

            // Images appear in the template in the same order as in the XML.
            return popupWindowImagesTemplate;
        }

        /// <summary>
        /// Reads each layout_group of a window and adds the matching group to the template already
        /// stored under id. A window without layout_groups keeps only its base, image and prefab
        /// data.
        /// </summary>
        private void ParseXml_LayoutGroups(XMLNode node, int id)
        {
            XMLElement popupWindowField = (XMLElement)node;
            // The early return covers windows that have no layout groups at all.
            if(!popupWindowField.ContainsChild(LAYOUT_GROUPS_FIELD_NODE_NAME))
            {
                return;
            }

            // Only the first layout_groups child is used; its layout_group children are handled in
            // document order.
            XMLElement layoutGroupsField = popupWindowField.GetChild(LAYOUT_GROUPS_FIELD_NODE_NAME);
            
            // 다 다를 수 있으니 각 그룹을 돌면서 타입을 검사한다
            foreach(var layotGroupField in layoutGroupsField.GetChildren(LAYOUT_GROUP_FIELD_NODE_NAME))
            {
                // 레이아웃
                string layout = layotGroupField.AttributesMap[LAYOUT_GROUP_LAYOUT_ATTRIBUTE_NAME].value;

                // X, Y Width, Height
                float layoutX = layotGroupField.AttributesMap[LAYOUT_GROUP_X_ATTRIBUTE_NAME].FloatValue();
                // layout, x, y, width and height are required for every group type.
                float layoutY = layotGroupField.AttributesMap[LAYOUT_GROUP_Y_ATTRIBUTE_NAME].FloatValue();
                // Width and height of the group's area, passed unchanged to whichever builder is
                // chosen below.
                float layoutWidth = layotGroupField.AttributesMap[LAYOUT_GROUP_WIDTH_ATTRIBUTE_NAME].FloatValue();
                // Height completes the required geometry. gap and layer follow as optional values.
                float layoutHeight = layotGroupField.AttributesMap[LAYOUT_GROUP_HEIGHT_ATTRIBUTE_NAME].FloatValue();
                // Gap stays 0 when the gap attribute is absent.
                float layoutGap = 0;

                // 레이어
                int layer = -1;
                // Layer stays -1 when absent. The Get_* builders treat any negative layer as "no
                // layer" and call the constructor overload without one.
                if(layotGroupField.AttributesMap.ContainsKey(LAYOUT_GROUP_LAYER_ATTRIBUTE_NAME))
                {
                    layer = layotGroupField.AttributesMap[LAYOUT_GROUP_LAYER_ATTRIBUTE_NAME].IntValue();
                }

                // 간격
                if(layotGroupField.AttributesMap.ContainsKey(LAYOUT_GROUP_GAP_ATTRIBUTE_NAME))
                {
                    // A present gap attribute replaces the default 0.
                    layoutGap = layotGroupField.AttributesMap[LAYOUT_GROUP_GAP_ATTRIBUTE_NAME].FloatValue();
                }

                // 토글 버튼 선택 타입
                bool is_select_toggle = false;
                // Read for every group but passed on only in the TOGGLE_BUTTON case. Like the
                // window flags, only "yes", "Yes" or "YES" set it.
                if(layotGroupField.AttributesMap.ContainsKey(LAYOUT_GROUP_IS_SELECTED_TOGGLE_ATTRIBUTE_NAME))
                {
                    if(
                        layotGroupField.AttributesMap[LAYOUT_GROUP_IS_SELECTED_TOGGLE_ATTRIBUTE_NAME].value == "yes" ||
                        layotGroupField.AttributesMap[LAYOUT_GROUP_IS_SELECTED_TOGGLE_ATTRIBUTE_NAME].value == "Yes" ||
                        layotGroupField.AttributesMap[LAYOUT_GROUP_IS_SELECTED_TOGGLE_ATTRIBUTE_NAME].value == "YES"
                    )
                    {
                        // Enables select-toggle mode, in which
                        // Get_PopupWindowToggleButtonsTemplate marks the matching button as on.
                        is_select_toggle = true;
                    }
                }

                // 토글 그룹에서 default로 선택될 버튼 타입
                ToggleButtonOptionType defaultSelectedToggleButton = ToggleButtonOptionType.NONE;
                // NONE is kept when no default_selected_toggle is given.
                if(layotGroupField.AttributesMap.ContainsKey(LAYOUT_GROUP_DEFAULT_SELECTED_TOGGLE_ATTRIBUTE_NAME))
                {
                    // The attribute value must parse as a ToggleButtonOptionType.
                    defaultSelectedToggleButton = layotGroupField.AttributesMap[LAYOUT_GROUP_DEFAULT_SELECTED_TOGGLE_ATTRIBUTE_NAME].EnumValue<ToggleButtonOptionType>();
                }

                // 타입에 따라 파싱을 진행한다
                XMLElement layoutElement = (XMLElement)layotGroupField;
                // type is required. A value matching none of the four cases below adds nothing for
                // this group.
                switch(layotGroupField.AttributesMap[LAYOUT_GROUP_TYPE_ATTRIBUTE_NAME].EnumValue<LayoutGroupType>())
                {
                    // Each case passes the same group element twice, once as XMLElement for the
                    // presence check and once as XMLNode for the builder.
                    case LayoutGroupType.MESSAGE:
                    {
                        this.Parse_MessagesGroup(id, layoutElement, layotGroupField,
                            layout, layoutX, layoutY, layoutWidth, layoutHeight, layoutGap, layer);
                    }
                    // Ends the MESSAGE case, so the group is not also handled as another type.
                    break;

                    // The BUTTON case uses the same shared geometry, gap and layer.
                    case LayoutGroupType.BUTTON:
                    {
                        this.Parse_ButtonsGroup(id, layoutElement, layotGroupField, 
                            layout, layoutX, layoutY, layoutWidth, layoutHeight, layoutGap, layer);
                    }
                    // Ends the BUTTON case.
                    break;

                    // The SLIDER case uses the same shared geometry, gap and layer.
                    case LayoutGroupType.SLIDER:
                    {
                        this.Parse_SlidersGroup(id, layoutElement, layotGroupField, 
                            layout, layoutX, layoutY, layoutWidth, layoutHeight, layoutGap, layer);
                    }
                    // Ends the SLIDER case.
                    break;
                    
                    // Only this case also receives is_select_toggle and the default selected
                    // toggle.
                    case LayoutGroupType.TOGGLE_BUTTON:
                    {
                        this.Parse_ToggleButtonsGroup(id, layoutElement, layotGroupField, 
                            layout, layoutX, layoutY, layoutWidth, layoutHeight, layoutGap,
                            is_select_toggle, defaultSelectedToggleButton, layer);
                    }
                    // Ends the TOGGLE_BUTTON case.
                    break;
                }
            }
        }

        /// <summary>
        /// The group is added only if it has at least one popup_message child, so a MESSAGE group
        /// with no messages adds nothing to the template.
        /// </summary>
        private void Parse_MessagesGroup(int id, XMLElement layoutElement, XMLNode nodeLayout,
            string layout, float x, float y, float width, float height, float gap, int layer)
        {
            // 이 레이아웃에서 파싱할 대상이 있는가
            XMLElement messageField = layoutElement.GetChild(POPUP_MESSAGE_FIELD_NODE_NAME);
            // A null result from GetChild means the group has no message children.
            if(messageField != null)
            {
                // Relies on parseXml having stored the template under id before layout groups are
                // parsed.
                this.popupWindowTemplates[id].Add_MessagesLayoutGroup(this.Get_PopupWindowMessagesTemplate(nodeLayout, layout, x, y, width, height, gap, layer));
            }
        }

        /// <summary>
        /// Same pattern as Parse_MessagesGroup: a group with no popup_button children adds nothing.
        /// </summary>
        private void Parse_ButtonsGroup(int id, XMLElement layoutElement, XMLNode nodeLayout,
            string layout, float x, float y, float width, float height, float gap, int layer)
        {
            // 이 레이아웃에서 파싱할 대상이 있는가
            XMLElement buttonField = layoutElement.GetChild(POPUP_BUTTON_FIELD_NODE_NAME);
            // A null result means the group has no button children.
            if(buttonField != null)
            {
                // Appends to the template parseXml already stored under id.
                this.popupWindowTemplates[id].Add_ButtonsLayoutGroup(this.Get_PopupWindowButtonsTemplate(nodeLayout, layout, x, y, width, height, gap, layer));
            }
        }

        /// <summary>
        /// Same pattern for toggle buttons; the select-toggle settings pass straight through to the
        /// builder.
        /// </summary>
        private void Parse_ToggleButtonsGroup(int id, XMLElement layoutElement, XMLNode nodeLayout,
            string layout, float x, float y, float width, float height, float gap, bool is_select_toggle,
            ToggleButtonOptionType defaultSelectedToggleButton, int layer)
        {
            // 이 레이아웃에서 파싱할 대상이 있는가
            XMLElement toggleButtonField = layoutElement.GetChild(POPUP_TOGGLE_BUTTON_FIELD_NODE_NAME);
            // A null result means the group has no toggle-button children.
            if(toggleButtonField != null)
            {
                // Appends to the template parseXml already stored under id.
                this.popupWindowTemplates[id].Add_ToggleButtonsLayoutGroup(this.Get_PopupWindowToggleButtonsTemplate(nodeLayout, layout, x, y, width, height, gap,
                    is_select_toggle, defaultSelectedToggleButton, layer));
            }
        }

        /// <summary>
        /// Same pattern for sliders: a group with no popup_slider children adds nothing.
        /// </summary>
        private void Parse_SlidersGroup(int id, XMLElement layoutElement, XMLNode nodeLayout,
            string layout, float x, float y, float width, float height, float gap, int layer)
        {
            // 이 레이아웃에서 파싱할 대상이 있는가
            XMLElement sliderField = layoutElement.GetChild(POPUP_SLIDER_FIELD_NODE_NAME);
            // A null result means the group has no slider children.
            if(sliderField != null)
            {
                // Appends to the template parseXml already stored under id.
                this.popupWindowTemplates[id].Add_SlidersLayoutGroup(this.Get_PopupWindowSlidersTemplate(nodeLayout, layout, x, y, width, height, gap, layer));
            }
        }

        /// <summary>
        /// Builds a messages group from every popup_message child of the layout group node, in
        /// document order.
        /// </summary>
        private PopupWindowMessagesTemplate Get_PopupWindowMessagesTemplate(XMLNode node, string layout,
            float x, float y, float width, float height, float gap, int layer)
        {
            PopupWindowMessagesTemplate popupWindowMessagesTemplate;
            // layer -1, the default, selects the overload without a layer, while 0 or more is
            // passed through. For example, layer="2" uses the seven-argument constructor. The same
            // choice appears in the other three builders.
            if(layer < 0)
            {
                popupWindowMessagesTemplate = new PopupWindowMessagesTemplate(
                    layout, x, y, width, height, gap);
            }
            else
            {
                popupWindowMessagesTemplate = new PopupWindowMessagesTemplate(
                    layout, x, y, width, height, gap, layer);
            }

            XMLElement popupWindowField = (XMLElement)node;
            // node is the layout_group element, so only messages inside this group are collected.
            foreach(var messageField in popupWindowField.GetChildren(POPUP_MESSAGE_FIELD_NODE_NAME))
            {
                string message = messageField.AttributesMap[POPUP_MESSAGE_MESSAGE_ATTRIBUTE_NAME].value;
                string gstyle = messageField.AttributesMap[POPUP_MESSAGE_GSTYLE_ATTRIBUTE_NAME].value;
                // message and gStyle are stored as plain strings.
                popupWindowMessagesTemplate.Add_MessageTemplate(new PopupMessageTemplate(message, @gstyle));
            }

            return popupWindowMessagesTemplate;
        }

        /// <summary>
        /// Builds a buttons group from every popup_button child, in document order.
        /// </summary>
        private PopupWindowButtonsTemplate Get_PopupWindowButtonsTemplate(XMLNode node, string layout,
            float x, float y, float width, float height, float gap, int layer)
        {
            PopupWindowButtonsTemplate popupWindowButtonsTemplate;
            // A negative layer selects the constructor overload without a layer.
            if(layer < 0)
            {
                popupWindowButtonsTemplate = new PopupWindowButtonsTemplate(
                    layout, x, y, width, height, gap);
            }
            else
            {
                popupWindowButtonsTemplate = new PopupWindowButtonsTemplate(
                    layout, x, y, width, height, gap, layer);
            }

            XMLElement popupWindowField = (XMLElement)node;
            // id, name and gStyle are required for each button.
            foreach(var buttonField in popupWindowField.GetChildren(POPUP_BUTTON_FIELD_NODE_NAME))
            {
                ButtonOptionType id = buttonField.AttributesMap[POPUP_BUTTON_ID_ATTRIBUTE_NAME].EnumValue<ButtonOptionType>();
                string name = buttonField.AttributesMap[POPUP_BUTTON_NAME_ATTRIBUTE_NAME].value;
                string gstyle = buttonField.AttributesMap[POPUP_BUTTON_GSTYLE_ATTRIBUTE_NAME].value;
                // A missing imagePath leaves null here, unlike the slider and image paths, which
                // default to an empty string.
                string imagePath = null;
                if(buttonField.AttributesMap.ContainsKey(POPUP_IMAGE_IMAGE_PATH_ATTRIBUTE_NAME))
                {
                    imagePath = buttonField.AttributesMap[POPUP_IMAGE_IMAGE_PATH_ATTRIBUTE_NAME].value;
                }
                // Constructor argument order is id, name, imagePath, gStyle, which differs from
                // the order the attributes are read.
                popupWindowButtonsTemplate.Add_ButtonTemplate(new PopupButtonTemplate(id, name, imagePath, gstyle));
            }

            return popupWindowButtonsTemplate;
        }

        /// <summary>
        /// Builds a toggle group and, in select-toggle mode, marks the button whose id equals the
        /// template's currentSelectedToggleButton.
        /// </summary>
        private PopupWindowToggleButtonsTemplate Get_PopupWindowToggleButtonsTemplate(XMLNode node, string layout,
            float x, float y, float width, float height, float gap, bool is_select_toggle, ToggleButtonOptionType defaultSelectedToggleButton,
            int layer)
        {
            PopupWindowToggleButtonsTemplate popupWindowToggleButtonsTemplate;
            // A negative layer selects the constructor overload without a layer.
            if(layer < 0)
            {
                popupWindowToggleButtonsTemplate = new PopupWindowToggleButtonsTemplate(
                    layout, x, y, width, height, gap, is_select_toggle, defaultSelectedToggleButton);
            }
            else
            {
                popupWindowToggleButtonsTemplate = new PopupWindowToggleButtonsTemplate(
                    layout, x, y, width, height, gap, is_select_toggle, defaultSelectedToggleButton, layer);
            }

            XMLElement popupWindowField = (XMLElement)node;
            // idx is the button's position among popup_toggleButton children and is counted for
            // every button, matched or not.
            int idx = 0;
            // id, name, offGStyle and onGStyle are required on every toggle button.
            foreach(var toggleButtonField in popupWindowField.GetChildren(POPUP_TOGGLE_BUTTON_FIELD_NODE_NAME))
            {
                ToggleButtonOptionType id = toggleButtonField.AttributesMap[POPUP_TOGGLE_BUTTON_ID_ATTRIBUTE_NAME].EnumValue<ToggleButtonOptionType>();
                string name = toggleButtonField.AttributesMap[POPUP_TOGGLE_BUTTON_NAME_ATTRIBUTE_NAME].value;
                string offGstyle = toggleButtonField.AttributesMap[POPUP_TOGGLE_BUTTON_OFF_GSTYLE_ATTRIBUTE_NAME].value;
                string onGstyle = toggleButtonField.AttributesMap[POPUP_TOGGLE_BUTTON_ON_GSTYLE_ATTRIBUTE_NAME].value;

                // 템플릿 작성
                PopupToggleButtonTemplate popupToggleButtonTemplate = new PopupToggleButtonTemplate(id, name, offGstyle, onGstyle);
                
                // Outside select-toggle mode, every button keeps the template's default state and
                // no index is recorded.
                if(popupWindowToggleButtonsTemplate.is_select_toggle)
                {
                    // 토글 버튼 타입에서 기본 토글 선택 타입 세팅
                    if(popupWindowToggleButtonsTemplate.currentSelectedToggleButton == id)
                    {
                        // The matched button is both on and disabled. Example: with buttons A, B,
                        // C and B matching, B gets is_on and is_disabled, and
                        // currentSelectedToggleButtonId becomes 1. If no button matches, the id is
                        // never assigned here.
                        popupToggleButtonTemplate.is_on = true;
                        popupToggleButtonTemplate.is_disabled = true;
                        popupWindowToggleButtonsTemplate.currentSelectedToggleButtonId = idx;
                    }
                }

                popupWindowToggleButtonsTemplate.Add_ToggleButtonTemplate(popupToggleButtonTemplate);
                // Incremented after the add so idx equals the position of the next button in the
                // list.
                ++idx;
            }

            return popupWindowToggleButtonsTemplate;
        }

        /// <summary>
        /// Builds a sliders group from every popup_slider child, in document order.
        /// </summary>
        private PopupWindowSlidersTemplate Get_PopupWindowSlidersTemplate(XMLNode node, string layout,
            float x, float y, float width, float height, float gap, int layer)
        {
            PopupWindowSlidersTemplate popupWindowSlidersTemplate;
            // A negative layer selects the constructor overload without a layer.
            if(layer < 0)
            {
                popupWindowSlidersTemplate = new PopupWindowSlidersTemplate(
                    layout, x, y, width, height, gap);
            }
            else
            {
                popupWindowSlidersTemplate = new PopupWindowSlidersTemplate(
                    layout, x, y, width, height, gap, layer);
            }

            XMLElement popupWindowField = (XMLElement)node;
            // id must parse as SliderOptionType and type as SliderAlignmentType.
            foreach(var sliderField in popupWindowField.GetChildren(POPUP_SLIDER_FIELD_NODE_NAME))
            {
                SliderOptionType id = sliderField.AttributesMap[POPUP_SLIDER_ID_ATTRIBUTE_NAME].EnumValue<SliderOptionType>();
                SliderAlignmentType type = sliderField.AttributesMap[POPUP_SLIDER_TYPE_ATTRIBUTE_NAME].EnumValue<SliderAlignmentType>();
                // value, minValue and maxValue are read as given; this code does not compare them
                // with one another.
                float value = sliderField.AttributesMap[POPUP_SLIDER_VALUE_ATTRIBUTE_NAME].FloatValue();
                float minValue = sliderField.AttributesMap[POPUP_SLIDER_MIN_VALUE_ATTRIBUTE_NAME].FloatValue();
                float maxValue = sliderField.AttributesMap[POPUP_SLIDER_MAX_VALUE_ATTRIBUTE_NAME].FloatValue();

                // Thumb and rail images default to an empty string when their attributes are
                // absent.
                string thumbImagePath = string.Empty;
                if(sliderField.AttributesMap.ContainsKey(POPUP_SLIDER_THUMB_IMAGE_PATH_ATTRIBUTE_NAME))
                {
                    thumbImagePath = sliderField.AttributesMap[POPUP_SLIDER_THUMB_IMAGE_PATH_ATTRIBUTE_NAME].value;
                }
                string railImagePath = string.Empty;
                if(sliderField.AttributesMap.ContainsKey(POPUP_SLIDER_RAIL_IMAGE_PATH_ATTRIBUTE_NAME))
                {
                    railImagePath = sliderField.AttributesMap[POPUP_SLIDER_RAIL_IMAGE_PATH_ATTRIBUTE_NAME].value;
                }
                // Constructor argument order is id, alignment, value, min, max, thumb path, rail
                // path.
                popupWindowSlidersTemplate.Add_SliderTemplate(new PopupSliderTemplate(id, type, value, minValue, maxValue, @thumbImagePath, @railImagePath));
            }
            return popupWindowSlidersTemplate;
        }

        /// <summary>
        /// Direct dictionary lookup: an id that was never loaded throws KeyNotFoundException
        /// instead of returning null.
        /// </summary>
        public PopupWindowTemplate Get_PopupWindowTemplate(int id)
        {
            return this.popupWindowTemplates[id];
        }
    }
}
