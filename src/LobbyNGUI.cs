/*
 * Drives the lobby screen for a two-player battle. The LobbyGUI base pushes member lists, the
 * selected battlefield and the battlefield list in through the overrides, which fill two
 * PlayerTagData slots and repaint the player frames, ready buttons and stage icon. Clicks wired in
 * Start become inherited Request* calls, gated by room-master status and by one shared
 * isWaitingForServerResponse flag that allows a single request at a time. That flag is cleared
 * only when MembersInfoUpdated or UpdateSelectedBattleField arrives. SetBattlefieldInfos must run
 * before a stage update or an arena click, since both read battleFields.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using CalvoTra.UnityCommons.Util;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.DuelingBlades.BattleLobby;
using CalvoTra.DuelingBlades.BattleLobby.GUI;

using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Injection;

public class LobbyNGUI : LobbyGUI
{
    
    /// <summary>
    /// Static, so every lobby screen shares it; it is passed to each PlayerTagData getter and to
    /// GetPlayerClass.
    /// </summary>
    public static bool bUseRealValues = true;

    public UIAtlas spriteAtlas;

    /// <summary>
    /// UpdateReadyFrame swaps these names onto each button's child sprite: ACTIVE for a ready
    /// player, NORMAL for a button the local player may use, DISABLED otherwise.
    /// </summary>
    public static string SPRITE_BUTTON_ACTIVE = "btn_round_active";
    public static string SPRITE_BUTTON_DISABLED = "btn_round_disabled";
    public static string SPRITE_BUTTON_NORMAL = "btn_round_normal";
    public static string SPRITE_BUTTON_OVER = "btn_round_over";
    /// <summary>
    /// GetPlayerClassIcon appends a lowercase class word, so a knight becomes
    /// "Sphere_Class_knight".
    /// </summary>
    private static string SPRITE_PREFIX_PLAYER_CLASS = "Sphere_Class_";
    /// <summary>
    /// The battlefield id is appended directly, so id 3 looks up "img_thumbnail_stage3" in
    /// spriteAtlas.
    /// </summary>
    private static string SPRITE_PREFIX_ARENA = "img_thumbnail_stage";

    /// <summary>
    /// Taken from the injector when the component is created; used for error popups and to suppress
    /// Escape while a popup is showing.
    /// </summary>
    private PopupService popupService = DuelingBladesInjector.PopupService;
    private static string TEXT_CHANGE_ARENA_ERROR = "Sorry, only the primary (left) player may change the arena.";
    private static string TEXT_START_BATTLE_ERRO = "Only the room master(left) player can start battle";
    private static string TEXT_RANKED_BATTLE = "Ranked Battle";
    
    /// <summary>
    /// Inspector-assigned widgets for the left slot, which shows list[0] from MembersInfoUpdated.
    /// </summary>
    [Serializable]
    public class PlayerFrame
    {
        public UISprite sprIcon;
        public UILabel lblName;
        public UILabel lblLevel;
        public UILabel lblBattlePoints;
        public UILabel lblWinStreak;
    }
    public PlayerFrame playerFrame;

    /// <summary>
    /// Same widgets for the right slot, which shows list[1].
    /// </summary>
    [Serializable]
    public class OpponentFrame
    {
        public UISprite sprIcon;
        public UILabel lblName;
        public UILabel lblLevel;
        public UILabel lblBattlePoints;
        public UILabel lblWinStreak;
    }
    public OpponentFrame opponentFrame;

    /// <summary>
    /// The left ready button belongs to the room master and the right one to the other player;
    /// OnClick_ReadyLeft and OnClick_ReadyRight enforce this.
    /// </summary>
    [Serializable]
    public class ReadyButtons
    {
        public UIButton btnPlayerReady;
        public UIButton btnOpponentReady;
        public UIButton btnStart;
    }
    public ReadyButtons readyButtons;

    [Serializable]
    public class StageSelect
    {
        public UISprite sprStageIcon;
        public UIButton btnChangeArena;
        public UILabel lblStageName;
        public UIButton btnHome;
    }
    public StageSelect stageSelect;

    [Serializable]
    public class ChatFrame
    {
        public UIInput inputChatField;
        public UIButton btnSend;
        public UIButton btnHome;
        public string[] visibleStrings = { "", "", "", ""};
    }

    public UILabel lblRankedMatch;
    /// <summary>
    /// Holds the left member; its battleLobbyMember is replaced on every MembersInfoUpdated and
    /// read by UpdatePlayerFrames, UpdateReadyFrame and OnClick_Start.
    /// </summary>
    public PlayerTagData player1Cache = new PlayerTagData();
    public PlayerTagData player2Cache = new PlayerTagData();

    /// <summary>
    /// Decides which ready button responds, whether Start may be sent and whether the arena may be
    /// changed.
    /// </summary>
    public bool bActivePlayerIsRoomMaster = false;

    /// <summary>
    /// Only IncBattlefieldIndex changes it; UpdateSelectedBattleField does not, so it tracks this
    /// client's clicks rather than the stage the server confirmed.
    /// </summary>
    private int currentBattleFieldIndex = 0;
    private BattleFieldInfoHolder[] battleFields;

    // Action was sent, wait for server to respond before sending another
    private bool isWaitingForServerResponse = false;


    /// <summary>
    /// Unity calls Start once per component, so the handlers are added only once; calling
    /// SetEventListener again would fire each handler twice.
    /// </summary>
    public void Start()
    {
        SetEventListener();
    }

    void Update()
    {
        CheckEscapeButtonHit();
    }

    /// <summary>
    /// Polled from Update every frame; while a popup is shown, Escape or Back does not leave the
    /// lobby.
    /// </summary>
    private void CheckEscapeButtonHit()
    {
        if (!popupService.IsDisplayingPopup())
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {  // When Android Back Button is pressed.
                Debug.Log("Escape/BackButton hit.  Exiting lobby");
                SendLeaveLobby();
            }
        }
    }

    /// <summary>
    /// Needs every referenced button assigned in the Inspector, or Get receives a null gameObject
    /// access.
    /// </summary>
    private void SetEventListener()
    {
        UIEventListener.Get(readyButtons.btnStart.gameObject).onClick += OnClick_Start;
        UIEventListener.Get(readyButtons.btnPlayerReady.gameObject).onClick += OnClick_ReadyLeft;
        UIEventListener.Get(readyButtons.btnOpponentReady.gameObject).onClick += OnClick_ReadyRight;
        UIEventListener.Get(stageSelect.btnHome.gameObject).onClick += OnClick_Home;
        UIEventListener.Get(stageSelect.btnChangeArena.gameObject).onClick += OnClick_ChangeArena;
    }

    /// <summary>
    /// A reply from the server, so the pending-request flag is released first. Slot order follows
    /// the list: with one member, the left slot takes list[0] and the right slot becomes null.
    /// </summary>
    public override void MembersInfoUpdated(List<BattleLobbyMember> list, bool activePlayerIsRoomMaster)
    {   
        Debug.Log("LobbyNGUI.MembersInfoUpdated - " + activePlayerIsRoomMaster + " member count: " + list.Count);
        isWaitingForServerResponse = false;
        bActivePlayerIsRoomMaster = activePlayerIsRoomMaster;

        player2Cache.battleLobbyMember  = (list.Count >= 2) ? list[1] : null;
        // Missing members become null rather than keeping old data, and UpdatePlayerFrames clears
        // the frame of an empty slot.
        player1Cache.battleLobbyMember  = (list.Count >= 1) ? list[0] : null;

        // Frames come first, then the ready buttons, which depend on bActivePlayerIsRoomMaster set
        // above.
        UpdatePlayerFrames();
        UpdateReadyFrame();
    }

    public override void SetRankedBattleStatus(bool ranked)
    {
        // The empty string blanks the label for unranked lobbies.
        lblRankedMatch.text = (ranked) ? TEXT_RANKED_BATTLE : string.Empty;
    }

    /// <summary>
    /// The server's confirmation of a stage change clears the pending flag before the icon is
    /// redrawn.
    /// </summary>
    public override void UpdateSelectedBattleField(int battleFieldId)
    {
        isWaitingForServerResponse = false;
        SetStageBattlefield(battleFieldId);
    }

    /// <summary>
    /// Keeps the array for SetStageBattlefield's length check and for IncBattlefieldIndex and
    /// SendCurrentBattlefield, which index into it.
    /// </summary>
    public override void SetBattlefieldInfos(BattleFieldInfoHolder[] battleFieldInfos)
    {
        battleFields = battleFieldInfos;
        UpdateStageFrame();
    }

    public override void SetRewardModifierPercent(int rewardModPercent)
    {
    }

    public override void OnReceivedNotification(string message)
    {
        // Not using for now.
    }

    public override void OnReceivedChat(string message)
    {
        // Not using for now.
    }

    //-------------------------------------
    // Lobby parsing / injecting functions
    private void UpdatePlayerFrames()
    {
        // An empty slot blanks the four text labels.
        if (player1Cache.battleLobbyMember != null)
        {
            String icon_name = GetPlayerClassIcon(player1Cache);
            playerFrame.sprIcon.spriteName = icon_name;

            playerFrame.lblName.text = player1Cache.GetPlayerName(bUseRealValues);
            // The level and battle-point labels get "lvl " and "bp " prefixes; the win streak is
            // shown as returned.
            playerFrame.lblLevel.text = "lvl " + player1Cache.GetPlayerLevel(bUseRealValues);
            playerFrame.lblBattlePoints.text = "bp " + player1Cache.GetBP(bUseRealValues);
            playerFrame.lblWinStreak.text = player1Cache.GetWinStreak(bUseRealValues);
           
        }
        else
        {
            playerFrame.lblName.text = string.Empty;
            playerFrame.lblLevel.text = string.Empty;
            playerFrame.lblBattlePoints.text = string.Empty;
            playerFrame.lblWinStreak.text = string.Empty;
        }

        if (player2Cache.battleLobbyMember != null)
        {
            String icon_name = GetPlayerClassIcon(player2Cache);
            opponentFrame.sprIcon.spriteName = icon_name;

            opponentFrame.lblName.text = player2Cache.GetPlayerName(bUseRealValues);
            opponentFrame.lblLevel.text = "lvl " + player2Cache.GetPlayerLevel(bUseRealValues);
            opponentFrame.lblBattlePoints.text = "bp " + player2Cache.GetBP(bUseRealValues);
            opponentFrame.lblWinStreak.text = player2Cache.GetWinStreak(bUseRealValues);
        }
        else
        {
            opponentFrame.lblName.text = string.Empty;
            opponentFrame.lblLevel.text = string.Empty;
            opponentFrame.lblBattlePoints.text = string.Empty;
            opponentFrame.lblWinStreak.text = string.Empty;
        }
    }

    /// <summary>
    /// For each side: ACTIVE if ready, else NORMAL only if it is the local player's own button. A
    /// non-master with nobody ready sees left DISABLED, right NORMAL and Start DISABLED.
    /// </summary>
    private void UpdateReadyFrame()
    {
        // Update Player Ready Btn
        if (player1Cache.IsReady())
        {
            NGuiUtil.UpdateSpriteImage(readyButtons.btnPlayerReady.GetComponentInChildren<UISprite>(), SPRITE_BUTTON_ACTIVE);
        }
        else // Not Ready
        {
            NGuiUtil.UpdateSpriteImage(readyButtons.btnPlayerReady.GetComponentInChildren<UISprite>(), bActivePlayerIsRoomMaster ? SPRITE_BUTTON_NORMAL : SPRITE_BUTTON_DISABLED);
        }

        // Update Opponent Ready Btn
        if (player2Cache.IsReady())
        {
            NGuiUtil.UpdateSpriteImage(readyButtons.btnOpponentReady.GetComponentInChildren<UISprite>(), SPRITE_BUTTON_ACTIVE);
        }
        else // Not Ready
        {
            NGuiUtil.UpdateSpriteImage(readyButtons.btnOpponentReady.GetComponentInChildren<UISprite>(), !bActivePlayerIsRoomMaster ? SPRITE_BUTTON_NORMAL : SPRITE_BUTTON_DISABLED);
        }

        // Update Start Btn
        if ( bActivePlayerIsRoomMaster && player1Cache.IsReady() && player2Cache.IsReady())
        {
            NGuiUtil.UpdateSpriteImage(readyButtons.btnStart.GetComponentInChildren<UISprite>(), SPRITE_BUTTON_NORMAL);
        }
        else
        {
            NGuiUtil.UpdateSpriteImage(readyButtons.btnStart.GetComponentInChildren<UISprite>(), SPRITE_BUTTON_DISABLED);
        }

        // Non-masters have the change-arena button's child objects hidden; nothing here turns them
        // back on.
        if (!bActivePlayerIsRoomMaster)
        {
            DeactivateChildren(stageSelect.btnChangeArena.transform);
        }
    }

    /// <summary>
    /// Enumerating a Transform visits only its direct children, so grandchildren keep their own
    /// active flag.
    /// </summary>
    private void DeactivateChildren(Transform parent)
    {
        foreach (Transform childTransform in parent)
        {
            childTransform.gameObject.active = false;
        }
    }

    /// <summary>
    /// Builds the sprite name from the class returned for bUseRealValues; enum values not listed in
    /// the switch fall to the default and get the novice icon.
    /// </summary>
    private string GetPlayerClassIcon(PlayerTagData playerData)
    {
        String sprite_class_name = SPRITE_PREFIX_PLAYER_CLASS;
        switch (playerData.GetPlayerClass(bUseRealValues))
        {
            case PlayerClass.NOVICE:
                sprite_class_name = sprite_class_name + "novice"; break; 
            case PlayerClass.WARRIOR:
                sprite_class_name = sprite_class_name + "warrior"; break;
            case PlayerClass.KNIGHT:
                sprite_class_name = sprite_class_name + "knight"; break;
            case PlayerClass.HOLY_KNIGHT:
                break;
            case PlayerClass.SAMURAI:
                sprite_class_name = sprite_class_name + "samurai"; break;
            case PlayerClass.KENGO:
                break;
            case PlayerClass.THIEF:
                sprite_class_name = sprite_class_name + "thief"; break;
            case PlayerClass.ROGUE:
                sprite_class_name = sprite_class_name + "rogue"; break;
            case PlayerClass.ASSASSIN:
                break;
            case PlayerClass.NINJA:
                sprite_class_name = sprite_class_name + "ninja"; break;
            case PlayerClass.SHADOW:
            case PlayerClass.ARCHER:
            case PlayerClass.HUNTER:
            case PlayerClass.BEAST_MASTER:
            case PlayerClass.MUSKETEER:
            case PlayerClass.SHARP_SHOOTER:
                break;
            default:
                sprite_class_name = sprite_class_name + "novice"; break;
        }
        Debug.Log("Loading class icon: " + sprite_class_name + " for player class " + playerData.GetPlayerClass(bUseRealValues));
        return sprite_class_name;
    }

    
    private void UpdateStageFrame()
    {
    }

    /// <summary>
    /// The id itself, not an array index, forms the sprite name. The ready frame is redrawn
    /// afterwards so a non-master's arena button stays hidden.
    /// </summary>
    private void SetStageBattlefield(int battleFieldId)
    {
        if (battleFields.Length > 0)
        {
            Debug.Log("Recieving battlefield id: " + battleFieldId);
            String arena_icon_name = SPRITE_PREFIX_ARENA + battleFieldId;
            stageSelect.sprStageIcon.sprite = spriteAtlas.GetSprite(arena_icon_name);
            Debug.Log("LobbyNGUI::SetStageBattleField :: " + battleFieldId);
            UpdateReadyFrame();
        }
        else
        {
            Debug.LogWarning("LobbyNGUI#SetStageBattlefield - No battlefields set to to update stage!");
        }
    }


    //-------------------------------------
    // UI events
    public void OnClick_ReadyLeft(GameObject go)
    {
        // Only the room master can ready the left slot, and only when no other request is pending.
        if (bActivePlayerIsRoomMaster)
        {
            if (!isWaitingForServerResponse)
            {
                isWaitingForServerResponse = true;
                RequestReady();
            }
        }
    }

    /// <summary>
    /// Both sides send the same argument-less RequestReady; only the master check picks which
    /// button reacts.
    /// </summary>
    public void OnClick_ReadyRight(GameObject go)
    {
        if (!bActivePlayerIsRoomMaster)
        {
            if (!isWaitingForServerResponse)
            {
                isWaitingForServerResponse = true;
                RequestReady();
            }
        }
    }

    /// <summary>
    /// A non-master gets the error popup. Because the second test also requires the master, a
    /// non-master never sends Start, and a master whose slots are not both ready gets no feedback.
    /// </summary>
    public void OnClick_Start(GameObject go)
    {
        Debug.Log("LobbyNGUI::OnClick_Start");

        if (!bActivePlayerIsRoomMaster)
        {
            popupService.DisplayError(TEXT_START_BATTLE_ERRO);
        }

        if (player1Cache.IsReady() && player2Cache.IsReady() && bActivePlayerIsRoomMaster)
        {
            Debug.Log("LobbyNGUI::OnClick_Start - Sending Start Game Message");
            SendStartBattle();
        }
    }

    public void OnClick_Home(GameObject go)
    {
        SendLeaveLobby();
    }
 
    /// <summary>
    /// The index moves before the send, so with three fields at index 2 it wraps to 0 and requests
    /// battleFields[0].FieldId. The icon changes only when the server answers through
    /// UpdateSelectedBattleField.
    /// </summary>
    public void OnClick_ChangeArena(GameObject go)
    {
        if (bActivePlayerIsRoomMaster)
        {
            IncBattlefieldIndex();
            SendCurrentBattlefield();
        }
        else
        {
            popupService.DisplayError(TEXT_CHANGE_ARENA_ERROR);
        }
    }

    /// <summary>
    /// Cycles through battleFields: with a length of 3 the index goes 0, 1, 2, 0.
    /// </summary>
    private int IncBattlefieldIndex()
    {
        if (currentBattleFieldIndex < battleFields.Length - 1)
        {
            currentBattleFieldIndex++;
        }
        else // Go to first stage
        {
            currentBattleFieldIndex = 0;
        }
        return currentBattleFieldIndex;
    }

    //-------------------------------------
    // Game Level events
    private void SendStartBattle()
    {
        if (!isWaitingForServerResponse)
        {
            Debug.Log("Sending Message To Start Battle");
            isWaitingForServerResponse = true;
            RequestStart();
        }
        else
        {
            Debug.Log("Sending Failed, still waiting response from server.");
        }
    }

    private void SendPlayerIsReady()
    {
        if (!isWaitingForServerResponse)
        {
            isWaitingForServerResponse = true;
            RequestReady();
        }
    }

    private void SendKickPlayer(PlayerId playerId)
    {
    }

    /// <summary>
    /// Used by Escape and the Home button; while a reply is pending, leaving is ignored until
    /// MembersInfoUpdated or UpdateSelectedBattleField clears the flag.
    /// </summary>
    private void SendLeaveLobby()
    {
        if (!isWaitingForServerResponse)
        {
            isWaitingForServerResponse = true;
            RequestLeave();
        }
    }

    /// <summary>
    /// Sends the FieldId stored at the current index, which may differ from the index itself.
    /// </summary>
    private void SendCurrentBattlefield()
    {
        if (!isWaitingForServerResponse)
        {
            isWaitingForServerResponse = true;
            Debug.Log("Requesting stage - " + battleFields[currentBattleFieldIndex].FieldId);
            RequestUpdateSelectedStage(battleFields[currentBattleFieldIndex].FieldId);
        }
    }
}
