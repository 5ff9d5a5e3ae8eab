/*
 * Holds the active player and every loaded GamePlayer keyed by PlayerId, and relays the active
 * player's level-up event to outside listeners. SetActiveCharacter creates the active player on
 * its first call; on every call it refreshes the player's common data, battle stats, analytics
 * session and settings from a FullCharacterInfo. Work that runs only on the first call handles
 * Game Center friends, the feed id packet and SWavesUnity. DestroyLoadedPlayers drops every other
 * player but keeps the active one, and ActivatePlayer shows it again. The service fields are
 * assigned from outside and must be set before SetActiveCharacter runs.
 */
using System;
using CalvoTra.DuelingBlades.Account;
using CalvoTra.DuelingBlades.Facebook.CM;
using CalvoTra.DuelingBlades.GameCenter;
using CalvoTra.DuelingBlades.GameCenter.CM;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Animation;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.DuelingBlades.Player.Settings;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.UnityCommons.Analytics;
using CalvoTra.UnityCommons.Network;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Object = System.Object;

public class CharactersDataContainer
{
    //The player that will be displayd at some waving screen
    public GamePlayer ActivePlayer = null;
    /// <summary>
    /// AddPlayer replaces any entry with the same id, and DestroyLoadedPlayers leaves only the
    /// active player here.
    /// </summary>
    public Dictionary<PlayerId, GamePlayer> Players = new Dictionary<PlayerId, GamePlayer>();

    public PlayerFactory playerFactory;
    public AnalyticsService analyticsService;
    public PopupService popupService;
    public SettingsService settingsService;
    public AnimationLoader animationLoader;
    public AccessLevel AccountAccessLevel = AccessLevel.PLAYER;

    public GameCenterConnect gameCenterConnect;

    public event PlayerExp.PlayerLeveledUp OnPlayerLeveledUp;
    
    /// <summary>
    /// Later calls reuse the existing player object, so only the values copied below change.
    /// Removing the level-up handler first keeps repeated calls from attaching
    /// ForwardPlayerLeveledUp twice to the same Exp object.
    /// </summary>
    public GamePlayer SetActiveCharacter(FullCharacterInfo fullCharacterInfo, IConnection connection)
    {
        // deregister from old player object
        UnregisterLevelUpListener();

        bool playerAlreadyExisted = true;
        //Create player object
        if (ActivePlayer == null)
        {
            // This is the first call, which creates the player; the one-time setup below runs
            // only then.
            playerAlreadyExisted = false;
            ActivePlayer = playerFactory.CreatePlayer(fullCharacterInfo);
        }

        Debug.Log("==== Active player set : " + ActivePlayer.Name + " ==== " + ActivePlayer.PlayerCommonData.PlayerClassTemplate.PlayerClass);

        //Retrieve common data
        PlayerCommonData playerCommonData = ActivePlayer.PlayerCommonData;

        playerCommonData.Exp.SetExp(fullCharacterInfo.Exp);
        playerCommonData.Ap = fullCharacterInfo.Ap;
        playerCommonData.Gold = fullCharacterInfo.Gold;
        playerCommonData.Diamonds = fullCharacterInfo.Diamonds;
        playerCommonData.SlotMachineSpins = fullCharacterInfo.SlotMachineSpins;
        playerCommonData.Bp = fullCharacterInfo.BattlePoints;

        playerCommonData.SkillEquipLevel = fullCharacterInfo.SkillEquipLevel;
        playerCommonData.LastApReplenishTimeMs = fullCharacterInfo.LastApReplenishTime;

        // Battle stats are overwritten in one call from the packet's five counters.
        ActivePlayer.BattleStats.SetValues(
            fullCharacterInfo.BattleStatsPacketData.Battles,
            fullCharacterInfo.BattleStatsPacketData.Wins,
            fullCharacterInfo.BattleStatsPacketData.Losses,
            fullCharacterInfo.BattleStatsPacketData.LongestStreak,
            fullCharacterInfo.BattleStatsPacketData.CurrentStreak);


        //set analytics
        analyticsService.LogStartPlaySession(fullCharacterInfo.PlayerId.PlatformType.ToString(), fullCharacterInfo.Level);

        // set the settings for the new player
        settingsService.SetSettings(fullCharacterInfo.Settings);

        // register in the new player 
        RegisterLevelUpListener();

        if (!playerAlreadyExisted)
        {
            if (PlatformService.platformType == PlatformType.GAMECENTER)
            {
                // On success the callback sends the keys of gameCenterConnect.Friends as the ids,
                // which SM_GAMECENTER_FRIENDS_REQUEST later looks up in the same collection; a
                // failure only logs a warning.
                gameCenterConnect.LoadFriends((success) => {
                    if (success)
                    {
                        var fids = gameCenterConnect.Friends.Keys.ToArray();
                        connection.SendPacket(new CM_REQUEST_GAMECENTER_FRIENDS_TEMPLATE(fids));
                    }
                    else
                    {
                        UnityEngine.Debug.LogWarning("No friends loaded for some error in game center!?");
                    }
                });
            }
            // The feed id is cleared after sending so the same id is not sent again.
            if (!string.IsNullOrEmpty(GameStarter.FeedId))
            {
                var feedTemplate = new CM_HANDLE_FEED_ID_TEMPLATE(GameStarter.FeedId);
                connection.SendPacket(feedTemplate);
                GameStarter.FeedId = null;
            }
            // The id is the platform id, a dash and the platform type's numeric value: PlatformId
            // "abc" with a type whose byte value is 2 gives "abc-2".
            SWavesUnity.Instance.SetSNUID(fullCharacterInfo.PlayerId.PlatformId + "-" + (byte)fullCharacterInfo.PlayerId.PlatformType);
        }
        //add the player to the player container
        AddPlayer(ActivePlayer);

        return ActivePlayer;
    }

    //interface for using the container with algorithms
    public void AddPlayer(GamePlayer gp)
    {
        Players[gp.Id] = gp;
    }

    public void ActivatePlayer()
    {
        // Reactivates the avatar that DestroyLoadedPlayers deactivated, then turns its animation
        // component off and back on.
        ActivePlayer.CreatureGameObject.SetActiveRecursively(true);
        ActivePlayer.CreatureGameObject.animation.enabled = false;
        ActivePlayer.CreatureGameObject.animation.enabled = true;
    }

    public void DestroyLoadedPlayers()
    {
        foreach (GamePlayer gp in Players.Values)
        {
            GameObject playerAvatar = gp.CreatureGameObject;
            // Avatars of other players are destroyed. The active player's avatar is kept: its
            // PlayerControlGUI is cleaned up and removed, and the avatar is only deactivated.
            if (gp != ActivePlayer)
            {
                if (playerAvatar != null)
                {
                    UnityEngine.Object.Destroy(playerAvatar);
                }
            }
            else //inactivate active player
            {
                if (playerAvatar != null)
                {
                    var pcGui = playerAvatar.GetComponent<PlayerControlGUI>();
                    if (pcGui != null)
                    {
                        pcGui.Cleanup();
                        UnityEngine.Object.Destroy(pcGui);
                    }
                    playerAvatar.SetActiveRecursively(false);
                }
            }
        }

        Players.Clear();

        //add active player
        AddPlayer(ActivePlayer);

        animationLoader.UnloadAnimations();
    }

    private void RegisterLevelUpListener()
    {
        // Paired with UnregisterLevelUpListener, which SetActiveCharacter calls first; without
        // that pairing, each call would stack another handler.
        ActivePlayer.PlayerCommonData.Exp.OnPlayerLeveledUp += ForwardPlayerLeveledUp;
    }

    private void UnregisterLevelUpListener()
    {
        if (ActivePlayer != null)
        {
            ActivePlayer.PlayerCommonData.Exp.OnPlayerLeveledUp -= ForwardPlayerLeveledUp;
        }
    }

    private void ForwardPlayerLeveledUp()
    {
        // An event with no subscribers is null, so invoking it without this check would throw.
        if (OnPlayerLeveledUp != null)
        {
            OnPlayerLeveledUp();
        }
    }
}
