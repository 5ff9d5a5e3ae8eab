/*
 * Draws the main menu's building name tags and its battle button, and turns tag clicks into popup
 * requests. MainMenuMgr, on the same object, sends HQOn and its sibling messages while a building
 * is hovered. It calls DrawGUI from its OnGUI each frame. At most one tag is tracked as current
 * through currBuildingTagOn. A click on a fully grown tag broadcasts an open message back to
 * MainMenuMgr, and the battle button sends BattleOn. BuildingTag keeps each tag's placement and
 * its grow animation state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using IO = System.IO;
using Array = UnityScript.Lang.Array;

[Serializable]
public partial class BuildingTag
{
    /// <summary>
    /// Drawn as a label background, so the tag's on-screen size follows this texture's pixel size.
    /// </summary>
    public Texture2D tagImage;
    /// <summary>
    /// A fraction of Screen.width. With a 1280-pixel screen, 0.25 places the tag at x = 320.
    /// </summary>
    public float xposNormalize;
    public float yposNormalize;
    public float scale = 1;
    public float onOffTime = 1f;
    public bool isOn;
    /// <summary>
    /// Multiplies only the drawn width and runs from 0 up to scale.
    /// </summary>
    public float currAnimScale;

    public virtual void TurnOn()
    {
        isOn = true;
    }

    public virtual void TurnOff()
    {
        isOn = false;
        // Resetting to zero makes the next TurnOn grow the tag from nothing again.
        currAnimScale = 0;
    }

    /// <summary>
    /// Clamps the animation scale to the range [0, scale].
    /// </summary>
    public virtual void setCurrAnimScale(object animScale)
    {
        // The value is unboxed to float before clamping. With scale 1.5, an input of 1.6 becomes
        // 1.5 and -0.1 becomes 0.
        currAnimScale = RuntimeServices.UnboxSingle(animScale);
        if (!(((currAnimScale <= scale))))
            currAnimScale = scale;
        if (!(((currAnimScale >= 0))))
            currAnimScale = 0;
    }

    public virtual void updateOnAnimScale()
    {
        float currTime;
        // Grows by deltaTime/onOffTime per frame, so it reaches scale 1 after onOffTime seconds.
        currTime = currAnimScale + Time.deltaTime / onOffTime;
        setCurrAnimScale(currTime);
    }

    public virtual void updateOffAnimScale()
    {
        float currTime;
        // Shrinks by the same per-frame step as the grow. With onOffTime 0.5 and deltaTime 0.02,
        // it loses 0.04 a frame until clamped at 0.
        currTime = currAnimScale - Time.deltaTime / onOffTime;
        setCurrAnimScale(currTime);
    }
}

[Serializable]
[ExecuteInEditMode]
public partial class MainMenuSceneGUI : MonoBehaviour
{
    public GUISkin battleButtonGUISkin;
    public float battleButtonScale = 1f;
    public float battleButtonXNormalizedPosition = 0.7f;
    public float battleButtonYNormalizedPosition = 0.15f;
    public bool showAllBuildingTags = false;
    public BuildingTag[] buildingTags;
    /// <summary>
    /// An index into buildingTags, taken from buildingTagsId values, so the array order must match
    /// those ids.
    /// </summary>
    private int currBuildingTagOn = -1;
    /// <summary>
    /// Only tag clicks check this. The battle button ignores it.
    /// </summary>
    public bool mainMenuGUIEnabled = true;
    private MainMenuMgr mainMenuMgr;

    public virtual void Start()
    {
        // Needed for IsBattleButtonDisabled and the open messages. If the component is absent,
        // DrawGUI fails when it reaches the battle button.
        mainMenuMgr = ((MainMenuMgr)(GetComponent(typeof(MainMenuMgr))));

        // With showAllBuildingTags, every tag starts fully shown. Hover turn-offs still reset
        // them.
        if (showAllBuildingTags)
        {
            int index = 0;
            Array buildingTagsTempArray;
            buildingTagsTempArray = new Array((IEnumerable)buildingTags);
            index = 0;
            for (; index < buildingTagsTempArray.length; index++)
            {
                var buildingTag = ((BuildingTag)(RuntimeServices.Coerce(buildingTagsTempArray[index], typeof(BuildingTag))));
                buildingTag.TurnOn();
                // Setting the full scale here lets these tags accept clicks at once, without
                // waiting for the grow animation.
                buildingTag.currAnimScale = buildingTag.scale;
            }
        }
    }

    public virtual void DisableMainMenuSelectGUI()
    {
        mainMenuGUIEnabled = false;
    }

    public virtual void EnableMainMenuSelectGUI()
    {
        mainMenuGUIEnabled = true;
    }

    public virtual void DrawGUI()
    {
        //Draw Selectionicons
        float posX;
        posX = 0f;
        float posY;
        posY = 0f;
        float width;
        width = 0f;
        float height;
        height = 0f;
        int index = 0;
        Array buildingTagsTempArray;
        buildingTagsTempArray = new Array((IEnumerable)buildingTags);

        index = 0;
        for (; index < buildingTagsTempArray.length; index++)
        {
            var buildingTag = ((BuildingTag)(RuntimeServices.Coerce(buildingTagsTempArray[index], typeof(BuildingTag))));

            if (buildingTag.isOn)
            {
                // With a 1280x720 screen and positions of 0.25 and 0.5, the tag's top-left corner
                // is at (320, 360).
                posX = Screen.width * buildingTag.xposNormalize;
                posY = Screen.height * buildingTag.yposNormalize;
                // A 200-pixel texture at scale 1.5 gives 300 pixels, and a currAnimScale of 0.5
                // then draws it 150 wide. The animation advances after this width is taken, so the
                // drawn width trails by one frame.
                width = (buildingTag.tagImage.width * buildingTag.scale);
                height = (buildingTag.tagImage.height * buildingTag.scale);

                // Only the width animates, so tags stretch open horizontally.
                width = width * buildingTag.currAnimScale;
                // A zero onOffTime would divide by zero in the grow step, so it shows at full scale at once.
                if (buildingTag.onOffTime != 0)
                    buildingTag.updateOnAnimScale();
                else
                    buildingTag.setCurrAnimScale(buildingTag.scale);

                // The tag is an empty label with the texture as its background, so only the image
                // shows.
                var labelStyle = new GUIStyle();
                labelStyle.normal.background = buildingTag.tagImage;
                GUI.Label(
                    new Rect(posX, posY, width, height),
                    string.Empty,
                    labelStyle
                    );

                //user clicked a tag
                if (Input.GetMouseButtonUp(0) && buildingTag.isOn && buildingTag.currAnimScale == buildingTag.scale && mainMenuGUIEnabled)
                {
                    // The click is accepted only once currAnimScale has reached scale, so a tag
                    // still growing cannot be selected.
                    MMenuScene_Selected(index);
                    TurnOffCurrBuildingTag();
                    // Stops the loop because turning off the tag changes state the rest of the
                    // loop reads.
                    break;
                }
            }
        }


        //Draw Battle Button
        if (battleButtonGUISkin)
            GUI.skin = battleButtonGUISkin;
        // With the defaults 0.7 and 0.15 on a 1280x720 screen, the button sits at (896, 108).
        float buttonPosX = Screen.width * battleButtonXNormalizedPosition;
        float buttonPosY = Screen.height * battleButtonYNormalizedPosition;
        // Button size comes from the skin's normal background texture, which must be set.
        float buttonWidth = GUI.skin.button.normal.background.width * battleButtonScale;
        // The disabled label below uses this same rect, so both states line up.
        float buttonHeight = GUI.skin.button.normal.background.height * battleButtonScale;

        // The check defers to MainMenuMgr, so the button is replaced by a label while a menu or
        // popup is open or the button was disabled.
        if (!(mainMenuMgr.IsBattleButtonDisabled()))
        {
            if (GUI.Button(new Rect(buttonPosX, buttonPosY, buttonWidth, buttonHeight), ""))
            {
                //call Battlebutton method then stop
                mainMenuMgr.SendMessage("BattleOn");
                // Hides the hovered tag so it is not left lit while the battle flow starts.
                TurnOffCurrBuildingTag();
            }
        } else
            GUI.Label(new Rect(buttonPosX, buttonPosY, buttonWidth, buttonHeight), "", GUI.skin.GetStyle("battle-icon-label"));
        
    }

    /// <summary>
    /// currBuildingTagOn is -1 when no tag is shown.
    /// </summary>
    public virtual void TurnOffCurrBuildingTag()
    {
        if (currBuildingTagOn >= 0)
        {
            // TurnOff also zeroes the animation scale, so the hidden tag will regrow when it is
            // next shown.
            buildingTags[currBuildingTagOn].TurnOff();
            currBuildingTagOn = -1;
        }
    }

    public virtual void HQOn()
    {
        // The check skips re-triggering, which would reset the tag's animation every frame while
        // hovered.
        if (currBuildingTagOn != (int)buildingTagsId.HQ)
        {
            // The old tag is turned off first so only one tag is ever current.
            TurnOffCurrBuildingTag();
            currBuildingTagOn = (int)buildingTagsId.HQ;
            buildingTags[currBuildingTagOn].TurnOn();
        }
    }

    public virtual void WeaponshopOn()
    {
        if (currBuildingTagOn != (int)buildingTagsId.WEAPONSHOP)
        {
            TurnOffCurrBuildingTag();
            currBuildingTagOn = (int)buildingTagsId.WEAPONSHOP;
            buildingTags[currBuildingTagOn].TurnOn();
        }
    }

    public virtual void ItemshopOn()
    {
        if (currBuildingTagOn != (int)buildingTagsId.ITEMSHOP)
        {
            TurnOffCurrBuildingTag();
            currBuildingTagOn = (int)buildingTagsId.ITEMSHOP;
            buildingTags[currBuildingTagOn].TurnOn();
        }
    }

    public virtual void InnOn()
    {
        if (currBuildingTagOn != (int)buildingTagsId.INN)
        {
            TurnOffCurrBuildingTag();
            currBuildingTagOn = (int)buildingTagsId.INN;
            buildingTags[currBuildingTagOn].TurnOn();
        }
    }

    public virtual void TrainerHallOn()
    {
        if (currBuildingTagOn != (int)buildingTagsId.TRAINERHALL)
        {
            TurnOffCurrBuildingTag();
            currBuildingTagOn = (int)buildingTagsId.TRAINERHALL;
            buildingTags[currBuildingTagOn].TurnOn();
        }
    }

    /// <summary>
    /// Tag index selects the popup, relying on buildingTags being ordered as buildingTagsId.
    /// </summary>
    public virtual void MMenuScene_Selected(int selected)
    {
        int current;
        current = selected;
        // Indices that match no buildingTagsId case send nothing, and the popup state stays
        // unchanged.
        if (current == (int)buildingTagsId.WEAPONSHOP)
            mainMenuMgr.BroadcastMessage("MMenu_Blacksmith_Open");
        else if (current == (int)buildingTagsId.INN)
            mainMenuMgr.BroadcastMessage("MMenu_Inn_Open");
        else if (current == (int)buildingTagsId.ITEMSHOP)
            mainMenuMgr.BroadcastMessage("MMenu_ItemShop_Open");
        else if (current == (int)buildingTagsId.HQ)
            mainMenuMgr.BroadcastMessage("MMenu_Hq_Open");
        else if (current == (int)buildingTagsId.TRAINERHALL)
            mainMenuMgr.BroadcastMessage("MMenu_TrainerHall_Open");
    }

    /// <summary>
    /// Empty, with no behaviour.
    /// </summary>
    public virtual new void Main()
    {
        
    }
}
