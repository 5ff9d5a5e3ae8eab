/*
 * Runs the main menu scene: it highlights buildings under the mouse, tracks which popup is open,
 * and draws the scene GUI plus that popup. Update raycasts from the cursor and sends light and tag
 * messages, but only while no menu prompt or popup is active. The MMenu_*_Open methods and
 * BattleOn set curr_prompt_open and is_smenu_active, which suspends hovering.
 * PopupWindow_ActionBtn_Callback turns a button index into a scene message and then closes the
 * prompt. Start must run first because Update and OnGUI use the components it caches.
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
 [ExecuteInEditMode]
public partial class MainMenuMgr : MonoBehaviour
{
    /// <summary>
    /// The last collider hit by the hover ray; it is kept after the ray misses so it can still be
    /// sent the off message.
    /// </summary>
    private Collider highlightedCollider;
    private bool isHighlightedObjOn = false;
    private TopMenuGUI topMenu;
    private MainMenuSceneGUI mainMenuSceneGUI;
    /// <summary>
    /// The layers drawn by OnGUI; Start fills this with only SCENE_MENU.
    /// </summary>
    private int[] menuLayerGUI;
    private bool battleButtonDisabled;
    /// <summary>
    /// True while a menu prompt is chosen. It blocks hovering and BattleOn, and makes the battle
    /// button read as disabled.
    /// </summary>
    private bool is_smenu_active;
    private bool isPopupActive = false;
    /// <summary>
    /// Holds a mainmenu_popup value as an int; NONE means no popup is drawn.
    /// </summary>
    public int curr_prompt_open;
    public GameObject popupBlacksmithPrefab;
    private PopupWindowMenuMgr prompt_blacksmith;
    public GameObject popupInnPrefab;
    private PopupWindowMenuMgr prompt_inn;
    public GameObject popupItemShopPrefab;
    private PopupWindowMenuMgr prompt_itemShop;
    public GameObject popupPreBattleRoomPrefab;
    private PopupWindowMenuMgr prompt_preBattleRoom;
    public GameObject popupHqPrefab;
    private PopupWindowMenuMgr_02 popupHq;
    public GameObject popupTrainerHallPrefab;
    private PopupWindowMenuMgr prompt_trainerHall;

    public virtual void Start()
    {
        mainMenuSceneGUI = (MainMenuSceneGUI)GetComponent(typeof(MainMenuSceneGUI));
        GameObject TopMenuObj;
        TopMenuObj = GameObject.Find("MenuTop");
        topMenu = (TopMenuGUI)TopMenuObj.GetComponent(typeof(TopMenuGUI));

        // Each of the five popup prefabs must carry a PopupWindowMenuMgr, and that manager is
        // handed this object through Set_ParentMgr.
        prompt_blacksmith = ((PopupWindowMenuMgr)(popupBlacksmithPrefab.GetComponent(typeof(PopupWindowMenuMgr))));
        prompt_blacksmith.Set_ParentMgr(this);

        prompt_inn = ((PopupWindowMenuMgr)(popupInnPrefab.GetComponent(typeof(PopupWindowMenuMgr))));
        prompt_inn.Set_ParentMgr(this);

        prompt_itemShop = ((PopupWindowMenuMgr)(popupItemShopPrefab.GetComponent(typeof(PopupWindowMenuMgr))));
        prompt_itemShop.Set_ParentMgr(this);

        prompt_preBattleRoom = ((PopupWindowMenuMgr)(popupPreBattleRoomPrefab.GetComponent(typeof(PopupWindowMenuMgr))));
        prompt_preBattleRoom.Set_ParentMgr(this);

        prompt_trainerHall = ((PopupWindowMenuMgr)(popupTrainerHallPrefab.GetComponent(typeof(PopupWindowMenuMgr))));
        prompt_trainerHall.Set_ParentMgr(this);

        menuLayerGUI = new int[1];
        menuLayerGUI[0] = (int)mainmenu_layerGUI.SCENE_MENU;
    }

    public virtual void Update()
    {
        // Hovering pauses while a prompt or popup is active, so the last highlighted light and tag
        // stay as they were.
        if (!(is_smenu_active) && !(isPopupActive))
        {
            Ray ray;
            RaycastHit raycastHit;
            raycastHit = new RaycastHit();
            // The ray runs from the main camera through the cursor and is cast with unlimited
            // length against the default layers.
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray.origin, ray.direction, out raycastHit))
            {
                // When the ray moves to a different collider, the old one is told to fade out
                // before the new one lights up.
                if (highlightedCollider && highlightedCollider != raycastHit.collider)
                    highlightedCollider.BroadcastMessage("MainMenuLightOff");
                highlightedCollider = raycastHit.collider;
                // This is sent every frame that the collider stays hit, which is what keeps
                // MainMenuLight ramping up.
                highlightedCollider.BroadcastMessage("MainMenuLightOn");
                MainMenuBuildingHoverOn();
            }
            else if (highlightedCollider)
            {
                // highlightedCollider is not cleared here, so while nothing is hit these two
                // messages repeat every frame.
                highlightedCollider.BroadcastMessage("MainMenuLightOff");
                mainMenuSceneGUI.SendMessage("TurnOffCurrBuildingTag");
            }
        }
    }

    public virtual void BattleOn()
    {
        if (!(is_smenu_active))
        {
            // Unlike the MMenu_*_Open methods, this call is ignored while a prompt is already
            // active.
            print("prebattle room button clicked");
            curr_prompt_open = (int)mainmenu_popup.PRE_BATTLE_ROOM;
            is_smenu_active = true;
        }
    }

    public virtual void MainMenuBuildingHoverOn()
    {
        string name;
        // The collider GameObject's name picks the building tag, and any other name turns the tag
        // off.
        name = highlightedCollider.name;
        if (name == "HQCollider")
            mainMenuSceneGUI.SendMessage("HQOn");
        else if (name == "WeaponshopCollider")
            mainMenuSceneGUI.SendMessage("WeaponshopOn");
        else if (name == "ItemshopCollider")
            mainMenuSceneGUI.SendMessage("ItemshopOn");
        else if (name == "InnCollider")
            mainMenuSceneGUI.SendMessage("InnOn");
        else if (name == "TrainerHallCollider")
            mainMenuSceneGUI.SendMessage("TrainerHallOn");
        else
            mainMenuSceneGUI.SendMessage("TurnOffCurrBuildingTag");
    }

    public virtual bool IsBattleButtonDisabled()
    {
        // The battle button counts as disabled if it was disabled explicitly, a prompt is open, or
        // a popup is active.
        return battleButtonDisabled || is_smenu_active || isPopupActive;
    }

    public virtual void SetIsPopupActive(bool active)
    {
        isPopupActive = active;
    }

    public virtual void EnableMainMenuMgr()
    {
        // This leaves isPopupActive untouched; only SetIsPopupActive changes that flag.
        battleButtonDisabled = false;
        is_smenu_active = false;
    }

    public virtual void DisableBattleButton()
    {
        battleButtonDisabled = true;
    }

    public virtual void MMenu_Blacksmith_Open()
    {
        curr_prompt_open = (int)mainmenu_popup.BLACKSMITH;
        is_smenu_active = true;
    }

    public virtual void MMenu_Inn_Open()
    {
        curr_prompt_open = (int)mainmenu_popup.INN;
        is_smenu_active = true;
    }

    public virtual void MMenu_ItemShop_Open()
    {
        curr_prompt_open = (int)mainmenu_popup.ITEMSHOP;
        is_smenu_active = true;
    }

    public virtual void MMenu_Hq_Open()
    {
        curr_prompt_open = (int)mainmenu_popup.HQ;
        is_smenu_active = true;
    }

    public virtual void MMenu_TrainerHall_Open()
    {
        curr_prompt_open = (int)mainmenu_popup.TRAINERHALL;
        is_smenu_active = true;
    }

    public virtual void PopupWindow_ActionBtn_Callback(int index_btn)
    {
        // Each shop branch clears the prompt before sending its message to the components on this
        // GameObject.
        if (curr_prompt_open == (int)mainmenu_popup.BLACKSMITH)
        {
            curr_prompt_open = (int)mainmenu_popup.NONE;
            SendMessage("GoToBlacksmithShop");
        }
        else if (curr_prompt_open == (int)mainmenu_popup.INN)
        {
            curr_prompt_open = (int)mainmenu_popup.NONE;
            SendMessage("GoToInn");
        }
        else if (curr_prompt_open == (int)mainmenu_popup.ITEMSHOP)
        {
            curr_prompt_open = (int)mainmenu_popup.NONE;
            SendMessage("GoToItemShop");
        }
        else if (curr_prompt_open == (int)mainmenu_popup.PRE_BATTLE_ROOM)
        {
            // Clearing curr_prompt_open is left to the pre-battle handler, which clears it for
            // every button except SEARCH_BATTLE.
            Pre_BattleRoom_ActionBtn_Callback(index_btn);
        }
        else if (curr_prompt_open == (int)mainmenu_popup.TRAINERHALL)
        {
            curr_prompt_open = (int)mainmenu_popup.NONE;
            // The trainer hall reuses the pre-battle button enum: index 1 (SEARCH_BATTLE) opens
            // the class tree, and any other index opens the skill shop.
            if (index_btn == (int)MainMenu_PreBattleRoom_ActnBtn.SEARCH_BATTLE)
                SendMessage("GoToClassTree");
            else
                SendMessage("GoToSkillShop");
        }


        // This runs after every branch, including SEARCH_BATTLE's early return inside the
        // pre-battle handler, so the prompt is always cleared and is_smenu_active is reset.
        PopupWindow_Exit();
    }

    public virtual void Pre_BattleRoom_ActionBtn_Callback(int index_btn)
    {
        if (index_btn == (int)MainMenu_PreBattleRoom_ActnBtn.QUICK_BATTLE)
        {
            curr_prompt_open = (int)mainmenu_popup.NONE;
            SendMessage("RequestJoinQuickBattle");
        }
        else if (index_btn == (int)MainMenu_PreBattleRoom_ActnBtn.SEARCH_BATTLE)
            return;
        else if (index_btn == (int)MainMenu_PreBattleRoom_ActnBtn.CREATE_ROOM)
        {
            curr_prompt_open = (int)mainmenu_popup.NONE;
            Goto_Scene("BattleRoom");
        }
        else if (index_btn == (int)MainMenu_PreBattleRoom_ActnBtn.JOIN_ROOM)
            curr_prompt_open = (int)mainmenu_popup.NONE;
    }

    /// <summary>
    /// Loads only scenes other than these three names, so "BattleRoom" here is not loaded, and
    /// disables the battle button only when it loads.
    /// </summary>
    public virtual void Goto_Scene(string scene)
    {
        if (!(((scene == "BattleRoom"))) && !(((scene == "MainMenu"))) && !(((scene == "create_2"))))
        {
            battleButtonDisabled = true;
            // The flag is set before LoadLevel, and loadingBarOn receives the scene name as its
            // argument.
            Application.LoadLevel(scene);
            BroadcastMessage("loadingBarOn", scene);
        }
   
    }

    public virtual void PopupWindow_Exit()
    {
        curr_prompt_open = (int)mainmenu_popup.NONE;
        is_smenu_active = false;
    }

    public virtual void DrawLayerGUI(int layer)
    {
        // Only SCENE_MENU has a drawing; any other layer value draws nothing.
        if (layer == (int)mainmenu_layerGUI.SCENE_MENU)
            mainMenuSceneGUI.DrawGUI();

    }

    public virtual void SetTutorialButtonId(int buttonId)
    {
        // Tutorial button ids reach only the blacksmith and trainer hall popups; for any other
        // prompt the call is dropped.
        if (curr_prompt_open == (int)mainmenu_popup.BLACKSMITH)
            prompt_blacksmith.SetTutorialButtonId(buttonId);
        else if (curr_prompt_open == (int)mainmenu_popup.TRAINERHALL)
            prompt_trainerHall.SetTutorialButtonId(buttonId);
    }

    public virtual void OnGUI()
    {
        // Lower GUI.depth values draw on top, so GUI from scripts with a depth below 2 covers this
        // menu.
        GUI.depth = 2;
	
        int index = 0;

        Array menuLayerGUITempArray;
        menuLayerGUITempArray = new Array((IEnumerable)menuLayerGUI);
        int length = menuLayerGUITempArray.length;

        index = 0;
        // The loop index is passed as the layer; with the single entry, index 0 matches
        // SCENE_MENU's value of 0.
        for (; index < length; index++)
            this.DrawLayerGUI(index);

        // Popups are drawn after the scene layer in the same pass, so they appear over it. HQ is
        // drawn by broadcasting DrawHeadQuarters to this object and its children rather than
        // through a popup manager.
        if (curr_prompt_open == (int)mainmenu_popup.BLACKSMITH)
            prompt_blacksmith.DrawGUI();
        else if (curr_prompt_open == (int)mainmenu_popup.INN)
            prompt_inn.DrawGUI();
        else if (curr_prompt_open == (int)mainmenu_popup.ITEMSHOP)
            prompt_itemShop.DrawGUI();
        else if (curr_prompt_open == (int)mainmenu_popup.PRE_BATTLE_ROOM)
            prompt_preBattleRoom.DrawGUI();
        else if (curr_prompt_open == (int)mainmenu_popup.HQ)
            BroadcastMessage("DrawHeadQuarters");
        else if (curr_prompt_open == (int)mainmenu_popup.TRAINERHALL)
            prompt_trainerHall.DrawGUI();
    
    }

    public virtual new void Main()
    {
        
    }
}
