/*
 * Enumerations shared by the menu and battle scripts. Several are stored or compared as ints, so
 * their member order fixes their values.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using IO = System.IO;

[Serializable]
public enum buildingTagsId
{

    HQ,
    WEAPONSHOP,
    ITEMSHOP,
    INN,
    TRAINERHALL
}

[Serializable]
public enum BattleResultStates
{

    DEFEAT,
    VICTORY,
    TIMES_UP_DEFEAT,
    TIMES_UP_VICTORY,
    TIMES_UP_TIE,
    TIE
}

[Serializable]
public enum BattleResultRewards
{

    EXP,
    BP,
    GOLD,
    LOOT
}

[Serializable]
public enum BattleRoom_Match
{

    NONE,
    ONE_VS_ONE,
    FREE_FOR_ALL_3,
    FREE_FOR_ALL_4,
    TWO_VS_TWO
}

[Serializable]
public enum mainmenu_layerGUI
{

    SCENE_MENU
}

[Serializable]
public enum mainmenu_popup
{

    /// <summary>
    /// NONE is 0, the int default, so curr_prompt_open starts with no popup drawn.
    /// </summary>
    NONE,
    BLACKSMITH,
    INN,
    ITEMSHOP,
    HQ,
    PRE_BATTLE_ROOM,
    TRAINERHALL
}

[Serializable]
public enum MainMenu_PreBattleRoom_ActnBtn
{

    /// <summary>
    /// These are compared with raw button indexes, running from QUICK_BATTLE as 0 to JOIN_ROOM as
    /// 3.
    /// </summary>
    QUICK_BATTLE,
    SEARCH_BATTLE,
    CREATE_ROOM,
    JOIN_ROOM
}

[Serializable]
public enum BattleRoom_ActionButtons
{

    START_GAME,
    KICK_PLAYER,
    MATCH_TYPE,
    CLOSE_LEAVE_LOBBY,
}

[Serializable]
public enum battleRoom_layerGUI
{

    BACKGROUND,
    CHAT,
    ACTION_BUTTONS,
    PLAYER_READY
}
