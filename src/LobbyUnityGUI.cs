/*
 * Draws the battle lobby each frame with Unity's immediate-mode GUI: two player tags, the VS art,
 * the reward modifier and the lobby buttons, with the tooltip on top. Member updates fill the two
 * PlayerTagData caches and set the room-master flag. Clicks call the base class's request methods.
 * Start, ready and leave are gated by a waiting flag that only the next member update clears.
 * Until that first update the tags show sample text, which is what ExecuteInEditMode renders in
 * the editor.
 */
using System;
using System.Collections.Generic;
using CalvoTra.DuelingBlades;
using CalvoTra.DuelingBlades.BattleLobby;
using CalvoTra.DuelingBlades.BattleLobby.GUI;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.GUIUtility.Tooltip;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.UnityCommons.Network;
using UnityEngine;

[ExecuteInEditMode]
public class LobbyUnityGUI : LobbyGUI
{
    public GUISkin GuiSkin;
    public PlayerTagSettings TagFrameSettings;
    public SceneGraphicsGroup SceneGraphicSettings;
    public ButtonsPositionsGroup ButtonsPosition;
    public StyleNamesGroup StyleNames;
    /// <summary>
    /// Side and TagOffset come from the inspector; MembersInfoUpdated assigns the member at
    /// runtime.
    /// </summary>
    public PlayerTagData player1Cache;
    public PlayerTagData player2Cache;
    public bool ActivePlayerIsRoomMaster;

    /// <summary>
    /// False until the first member update; it is passed as realValue, so tags show sample text
    /// before then and empty text for vacant slots after.
    /// </summary>
    private bool inGame;
    /// <summary>
    /// Index into battleFields, not a field id; it must stay below battleFields.Length.
    /// </summary>
    private int currentBattleFieldIndex = 0;
    private BattleFieldInfoHolder[] battleFields;
    private TooltipHandler tooltipHandler = DuelingBladesInjector.TooltipHandler;

    private Texture2D readyButtonTexture;
    private Texture2D kickButtonTexture;
    private Texture2D normalButtonTexture;
    private Texture2D longButtonTexture;
    private Texture2D roomNameTexture;

    /// <summary>
    /// Shown as-is with a percent sign, e.g. 150 draws "REWARD MODIFIER: 150%".
    /// </summary>
    public int RewardModifierPercent = 100;

    /// <summary>
    /// Set when start, ready or leave is sent and cleared only in MembersInfoUpdated, so repeated
    /// clicks send one request per update.
    /// </summary>
    private bool isWaitingForServerResponse = false;

    [Serializable]
    public class StyleNamesGroup
    {
        public string PlayerNameLabelStyle;
        public string LevelLabelStyle;
        public string BpLabelStyle;
        public string ReadyButtonStyle;
        public string ReadyInactiveOnButtonStyle;
        public string ReadyInactiveOffButtonStyle;
        public string ReadyButtonDisabledStyle;
        public string KickButtonStyle;
        public string NormalButtonStyle;
        public string NormalDisabledButtonStyle;
        public string LongButtonStyle;
        public string LongDisabledButtonStyle;
        public string LobbyRoomNameStyle;
    }

    [Serializable]
    public class ButtonsPositionsGroup
    {
        public Vector2 ButtonsPosition;
        public Vector2 StartButtonPosition;
        public float FieldChooserX;
        public float GameModeX;
        public float OptionsX;
        public float LeaveX;
    }

    [Serializable]
    public class SceneGraphicsGroup
    {
        public Texture2D VsTexture;
        public Vector2 VsOffset;
        public Texture2D FrameDividerTexture;
        public float FrameDividerOffset;
        public Texture2D LeftArrowTexture;
        public Texture2D RightArrowTexture;
        public Vector2 RoomNameOffset;
        public Rect RewardModifierPos;
        public string RewardModifierToolTip;
    }

    [Serializable]
    public class PlayerTagSettings
    {
        public Texture2D PlayerTagTexture;
        public Vector2 PlayerClassIconOffset;
        public Vector2 NameOffset;
        public Vector2 LevelOffset;
        public Vector2 BpOffset;
        public Vector2 ReadyButtonOffset;
        public Vector2 KickButtonOffset;
    }

    /// <summary>
    /// Later draws lie over earlier ones, so the VS art and reward label sit beneath the tags and
    /// buttons. Other components draw through DrawGUI, and the tooltip is drawn last so it stays on
    /// top.
    /// </summary>
    private void OnGUI()
    {
        GUI.skin = GuiSkin;
        DisplayVSImage();
        DisplayRewardModifier();
        DisplayFrameDdivider();
        DisplayPlayer1Info();
        DisplayPlayer2Info();
        DisplayLobbyButtons();
        SendMessage("DrawGUI");

        if(tooltipHandler != null)
        {
            tooltipHandler.DrawTooltip(GUI.tooltip);
        }
    }

    public override void MembersInfoUpdated(List<BattleLobbyMember> members, bool activePlayerIsRoomMaster)
    {
        isWaitingForServerResponse = false;
        inGame = true;
        ActivePlayerIsRoomMaster = activePlayerIsRoomMaster;
        Debug.Log(" ========= Received member info update!!!!!! ==========");
        // Member order maps to slots: index 0 fills player 1 and index 1 fills player 2. A
        // one-member list leaves player 2 null, which shows as an empty slot.
        player2Cache.battleLobbyMember = members.Count >= 2 ? members[1] : null;
        player1Cache.battleLobbyMember = members.Count >= 1 ? members[0] : null;

        Debug.Log("Member info: " + player2Cache.IsReady() + " null  ? " + (player2Cache.battleLobbyMember == null || player2Cache.battleLobbyMember.Player == null));
        Debug.Log("Member info: " + player1Cache.IsReady() + " null ? : " + (player1Cache.battleLobbyMember == null || player1Cache.battleLobbyMember.Player == null));
    }

    /// <summary>
    /// Linear search by field id. With duplicate ids the last match wins, and an unknown id leaves
    /// the index unchanged. SetBattlefieldInfos must have run first.
    /// </summary>
    public override void UpdateSelectedBattleField(int battleFieldId)
    {
        int length = battleFields.Length;
        for(int i = 0; i < length; i++)
        {
            BattleFieldInfoHolder battleFieldInfoHolder = battleFields[i];

            if(battleFieldInfoHolder.FieldId == battleFieldId)
            {
                this.currentBattleFieldIndex = i;
            }
        }
    }

    public override void SetBattlefieldInfos(BattleFieldInfoHolder[] battleFieldInfos)
    {
        this.battleFields = battleFieldInfos;
    }

    public override void SetRewardModifierPercent(int rewardModPercent)
    {
        RewardModifierPercent = rewardModPercent;
    }

    public override void OnReceivedNotification(string message)
    {
        SendMessage("SetNotificationMessage", message);
    }

    public override void OnReceivedChat(string message)
    {
        Debug.Log("On Received chat!");
        SendMessage("Display_Message", message);
    }

    public override void SetRankedBattleStatus(bool ranked)
    {
    }

    private void DisplayRewardModifier()
    {
        // Uses the room-name style for the label, and the configured tooltip text is wrapped into
        // a tooltip string.
        GUI.Label(SceneGraphicSettings.RewardModifierPos, new GUIContent("REWARD MODIFIER: " + RewardModifierPercent + "%",
                                                                        TooltipFactory.CreateGenericTooltip(SceneGraphicSettings.RewardModifierToolTip)),
                  StyleNames.LobbyRoomNameStyle);
    }

    private void DisplayRoomName()
    {
        Texture2D texture = GetRoomNameTexture();
        // The label takes its size from the room-name style's background texture.
        GUI.Label(new Rect(SceneGraphicSettings.RoomNameOffset.x, SceneGraphicSettings.RoomNameOffset.y, texture.width, texture.height), 
                           GetRoomName(), StyleNames.LobbyRoomNameStyle);
    }

    private void DisplayVSImage()
    {
        DrawTexture(SceneGraphicSettings.VsOffset.x, SceneGraphicSettings.VsOffset.y, SceneGraphicSettings.VsTexture);
    }

    private void DisplayFrameDdivider()
    {
        // The divider spans the full screen width at a fixed height offset.
        GUI.DrawTexture(new Rect(0f, SceneGraphicSettings.FrameDividerOffset, Screen.width, SceneGraphicSettings.FrameDividerTexture.height), 
                        SceneGraphicSettings.FrameDividerTexture);
    }

    private void DisplayPlayer1Info()
    {
        DisplayPlayerInfo(player1Cache);
    }

    private void DisplayPlayer2Info()
    {
       DisplayPlayerInfo(player2Cache);
    }

    private void DisplayPlayerInfo(PlayerTagData playerData)
    {
        // Every element of the tag is placed relative to this slot's TagOffset.
        float xOffset = playerData.TagOffset.x;
        float yOffset = playerData.TagOffset.y;
        DrawTexture(xOffset, yOffset, TagFrameSettings.PlayerTagTexture);

        if(playerData.isPlayer(inGame))
        {
            DrawTexture(xOffset + TagFrameSettings.PlayerClassIconOffset.x, yOffset + TagFrameSettings.PlayerClassIconOffset.y,
                        GetPlayerClassIcon(playerData));
        }

        GUI.Label(new Rect(xOffset + TagFrameSettings.NameOffset.x, yOffset + TagFrameSettings.NameOffset.y, 200f, 40f),
                  playerData.GetPlayerName(inGame), 
                  StyleNames.PlayerNameLabelStyle);

        GUI.Label(new Rect(xOffset + TagFrameSettings.LevelOffset.x, yOffset + TagFrameSettings.LevelOffset.y, 100f, 40f),
                  "LVL. " + playerData.GetPlayerLevel(inGame), 
                  StyleNames.LevelLabelStyle);

        GUI.Label(new Rect(xOffset + TagFrameSettings.BpOffset.x, yOffset + TagFrameSettings.BpOffset.y, 100f, 40f),
                  "BP " + playerData.GetBP(inGame), 
                  StyleNames.BpLabelStyle);

        // The ready button's x position is returned so the kick button can be placed beside it.
        float buttonXPosition = DrawReadyButton(playerData);
        DrawKickButton(playerData, buttonXPosition);
    }

    private float DrawReadyButton(PlayerTagData playerData)
    {
        float latticeOffsetX = playerData.TagOffset.x;
        float latticeOffsetY = playerData.TagOffset.y + TagFrameSettings.ReadyButtonOffset.y;
        Texture2D readyButtonTexture = GetButtonReadyTexture();

        // Right-side tags place the ready toggle to the right of the tag frame, left-side tags
        // place it to the left, offset by the toggle's own width.
        if(playerData.Side == LobbySide.RIGHT)
        {
            Texture2D tagTexture = TagFrameSettings.PlayerTagTexture;
            latticeOffsetX += tagTexture.width + TagFrameSettings.ReadyButtonOffset.x;
        }
        else
        {
            latticeOffsetX -= readyButtonTexture.width + TagFrameSettings.ReadyButtonOffset.x;
        }

        string buttonStyle = string.Empty;
        bool hasEnoughAP = playerData.CanJoinBattle();
        // A ready slot uses the inactive-on style. An unready active player uses the clickable
        // style, and an unready other player uses inactive-off. Only the active player without
        // enough AP gets the disabled style.
        if(!playerData.IsActivePlayer() || hasEnoughAP)
        {
            buttonStyle = playerData.IsReady() ? StyleNames.ReadyInactiveOnButtonStyle : (playerData.IsActivePlayer() ?
                                                                                StyleNames.ReadyButtonStyle : 
                                                                                StyleNames.ReadyInactiveOffButtonStyle);
        }
        else
        {
            buttonStyle = StyleNames.ReadyButtonDisabledStyle;
        }
        
        string buttonText = (playerData.IsActivePlayer() && !hasEnoughAP) ? "NEED AP" : "Ready";

        // The toggle shows IsReady each frame, so clicking another player's toggle changes nothing
        // once the next frame redraws it.
        bool buttonClicked = GUI.Toggle(new Rect(latticeOffsetX, latticeOffsetY, readyButtonTexture.width, readyButtonTexture.height),
                                        playerData.IsReady(),
                                        buttonText, 
                                        buttonStyle);

        // Only the active player, not yet ready and with enough AP, can turn ready on; the flag is
        // set locally before the request goes out.
        if(playerData.IsActivePlayer() && !playerData.IsReady() && buttonClicked && hasEnoughAP)
        {
            playerData.SetReady();
            SendPlayerIsReady();
        }

        return latticeOffsetX;
    }

    private void DrawKickButton(PlayerTagData playerData, float xOffset)
    {
        // The kick button appears only for the room master, on an occupied slot that is not the
        // master's own.
        if(!ActivePlayerIsRoomMaster || 
           !playerData.isPlayer(inGame) ||
           playerData.IsActivePlayer())
        {
            return;
        }

        float kickButtonLatticeOffsetX = xOffset + TagFrameSettings.KickButtonOffset.x;
        float kickButtonLatticeOffsetY = playerData.TagOffset.y + TagFrameSettings.KickButtonOffset.y;
        Texture2D kickButtonTexture = GetKickButtonTexture();
        if(GUI.Button(new Rect(kickButtonLatticeOffsetX, kickButtonLatticeOffsetY, 
                               kickButtonTexture.width, kickButtonTexture.height), 
                      string.Empty, StyleNames.KickButtonStyle))
        {
            // Kicks are not gated by the waiting flag, so each click sends a request.
            SendKickPlayer(playerData.battleLobbyMember.Player.Id);
        }
    }

    private void DisplayLobbyButtons() 
    {
        DisplayStartButton();
        DisplayFieldChooser();
        DisplayGameTypeButton();
        DisplayOptionsButton();
        DisplayLeaveButton();
    }

    private void DisplayStartButton()
    {
        // Start is enabled only for the room master with both slots ready. Otherwise the button is
        // still drawn, in the disabled style, and clicks are ignored.
        bool allPlayersReady = ActivePlayerIsRoomMaster && AllPlayersReady();
        string readyButtonStyle = (allPlayersReady)? StyleNames.ReadyButtonStyle : StyleNames.ReadyButtonDisabledStyle;

        Texture2D readyButtonTexture = GetButtonReadyTexture();
        bool buttonPressed = GUI.Button(new Rect(ButtonsPosition.StartButtonPosition.x, ButtonsPosition.StartButtonPosition.y, 
                                                (float)readyButtonTexture.width, (float)readyButtonTexture.height),
                                                "START", readyButtonStyle);

        if(buttonPressed && allPlayersReady)
        {
            SendStartBattle();
        }
    }

    private bool AllPlayersReady()
    {
        // An empty slot is never ready, so starting needs both slots filled.
        return player1Cache.IsReady() && player2Cache.IsReady();
    }

    private void DisplayFieldChooser()
    {
        if(battleFields != null)
        {
            BattleFieldInfoHolder selectedField     = battleFields[currentBattleFieldIndex];

            Texture2D buttonTexture = GetLongButtonTexture();
            // The icon is centered over the long button: button width 200 and icon width 64 shift
            // it by 100 - 32 = 68. The halves use integer division.
            float iconImageXPosition = ButtonsPosition.ButtonsPosition.x + ButtonsPosition.FieldChooserX + 
                                       buttonTexture.width / 2 - selectedField.FieldIcon.width / 2;
            // The icon sits directly above the button row's y position.
            float iconImageYPosition = ButtonsPosition.ButtonsPosition.y - selectedField.FieldIcon.height;

            Rect iconBounds = new Rect(iconImageXPosition, iconImageYPosition, selectedField.FieldIcon.width, selectedField.FieldIcon.height); 

            GUI.DrawTexture(iconBounds, selectedField.FieldIcon);

            bool modifyFieldSelector = DisplayLongButton(ButtonsPosition.FieldChooserX, selectedField.DisplayName, ActivePlayerIsRoomMaster);

            // Non-masters see the disabled style and their clicks do nothing. The master cycles to
            // the next field and wraps to 0 after the last, e.g. index 2 of 3 becomes 0.
            if(modifyFieldSelector && ActivePlayerIsRoomMaster)
            {
                currentBattleFieldIndex++;

                if(currentBattleFieldIndex >= battleFields.Length)
                {
                    currentBattleFieldIndex = 0;
                }

                int fieldId = battleFields[currentBattleFieldIndex].FieldId;
                // The local index changes at once; a later UpdateSelectedBattleField call re-sets
                // it by field id.
                RequestUpdateSelectedStage(fieldId);
            }
        }
    }

    private void DisplayGameTypeButton()
    {
        bool gameTypeClicked = DisplayNormalButton(ButtonsPosition.GameModeX, "1vs1", false);
    }

    private void DisplayOptionsButton()
    {
        bool buttonClicked = DisplayNormalButton(ButtonsPosition.OptionsX, "OPTIONS", false);
    }

    private void DisplayLeaveButton()
    {
        bool leaveButtonClicked = DisplayNormalButton(ButtonsPosition.LeaveX, "LEAVE", true);

        if(leaveButtonClicked)
        {
            SendLeaveLobby();
        }
    }

    private bool DisplayLongButton(float xOffset, string title, bool active)
    {
        Texture2D texture = GetLongButtonTexture();
        // The button is centered vertically on the row's y: height 40 puts its top 20 above it.
        // Its size comes from the long-button style texture.
        return GUI.Button(new Rect(ButtonsPosition.ButtonsPosition.x + xOffset, ButtonsPosition.ButtonsPosition.y - texture.height / 2,
                                   texture.width, texture.height), title, active ? StyleNames.LongButtonStyle : StyleNames.LongDisabledButtonStyle);
    }

    private bool DisplayNormalButton(float xOffset, string title, bool active)
    {
        Texture2D texture = GetNormalButtonTexture();
        return DisplayButton(xOffset, title, active, texture);
    }

    private bool DisplayButton(float xOffset, string title, bool active, Texture2D texture)
    {
        // Uses the same vertical centering as DisplayLongButton, with the texture passed in fixing
        // the size.
        return GUI.Button(new Rect(ButtonsPosition.ButtonsPosition.x + xOffset, ButtonsPosition.ButtonsPosition.y - texture.height / 2,
                           texture.width, texture.height), title, active ? StyleNames.NormalButtonStyle : StyleNames.NormalDisabledButtonStyle);
    }

    private void DrawTexture(float x, float y, Texture2D texture)
    {
        GUI.DrawTexture(new Rect(x, y, texture.width, texture.height), texture);
    }

    private Texture2D GetPlayerClassIcon(PlayerTagData playerData)
    {
        PlayerClass currentPlayerClass = playerData.GetPlayerClass(inGame);

        // The cached icon is reused while the slot's class is unchanged, so Resources.Load runs
        // only when the class changes.
        if(playerData.playerClassIconTexture != null && playerData.cachedPlayerClass == currentPlayerClass)
        {
            return playerData.playerClassIconTexture;
        }

        string iconsPath = "Textures/PlayerClassIcons/frame_class_";
        string resPath = iconsPath + ClassToIconNameMapper.GetIconNameByClass(playerData.GetPlayerClass(inGame));

        // Resources.Load returns null for a missing path; the cache then stays empty and the load
        // repeats on the next call.
        playerData.playerClassIconTexture = (Texture2D) Resources.Load(resPath);
        playerData.cachedPlayerClass = currentPlayerClass;

        return playerData.playerClassIconTexture;
    }

    private string GetRoomName()
    {
        return "Room 41";
    }

    private Texture2D GetButtonReadyTexture()
    {
        if(readyButtonTexture == null)
        {
            // The style's background is read once and kept, and buttons are sized from it. A skin
            // swapped later does not change the cached size.
            readyButtonTexture = GUI.skin.GetStyle(StyleNames.ReadyButtonStyle).normal.background;
        }
        return readyButtonTexture;
    }

    private Texture2D GetKickButtonTexture()
    {
        if(kickButtonTexture == null)
        {
            kickButtonTexture = GUI.skin.GetStyle(StyleNames.KickButtonStyle).normal.background;
        }
        return kickButtonTexture;
    }

    private Texture2D GetNormalButtonTexture()
    {
        if(normalButtonTexture == null)
        {
            normalButtonTexture = GUI.skin.GetStyle(StyleNames.NormalButtonStyle).normal.background;
        }
        return normalButtonTexture;
    }

    private Texture2D GetLongButtonTexture()
    {
        if(longButtonTexture == null)
        {
            longButtonTexture = GUI.skin.GetStyle(StyleNames.LongButtonStyle).normal.background;
        }
        return longButtonTexture;
    }

    private Texture2D GetRoomNameTexture()
    {
        if(roomNameTexture == null)
        {
            roomNameTexture = GUI.skin.GetStyle(StyleNames.LobbyRoomNameStyle).normal.background;
        }
        return roomNameTexture;
    }

    private void SendStartBattle()
    {
        // Sets the waiting flag before the request, so a second click before the member update is
        // dropped.
        if(!isWaitingForServerResponse)
        {
            isWaitingForServerResponse = true;
            RequestStart();
        }
    }

    private void SendPlayerIsReady()
    {
        if(!isWaitingForServerResponse)
        {
            isWaitingForServerResponse = true;
            RequestReady();
        }
    }

    private void SendKickPlayer(PlayerId playerId)
    {
        RequestKick(playerId);
    }

    private void SendLeaveLobby()
    {
        if(!isWaitingForServerResponse)
        {
            isWaitingForServerResponse = true;
            RequestLeave();
        }
    }

    private void Send_BattleRoom_Message(string message)
    {
        SendMessageToBattleLobby(message);
    } 
}
