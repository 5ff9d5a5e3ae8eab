/*
 * Turns the battle-reward event into messages for a result window on the same GameObject, and can
 * also replay an outro dialog before leaving the battle. Start caches the active player and
 * subscribes OnRecievedRewardInfo to BattleRoomCallbacks. OnDestroy removes that handler, so the
 * callbacks object keeps no reference to a destroyed component. Each reward event picks one of six
 * window states from who won and whether time ran out, then pushes Exp, Bp, Gold and an empty loot
 * value before turning the window on. PlayOutroDialog resets the creatures to their start pose and
 * hands ExitBattleLevel to the dialog session.
 */
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.BattleRoom.PacketData;
using CalvoTra.DuelingBlades.Challengers;
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.LoadLevelUtility;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.UnityCommons.Util.Loading;
using UnityEngine;

public class BattleResultMessages : MonoBehaviour
{
    private readonly BattleRoomCallbacks battleRoomCallbacks = DuelingBladesInjector.BattleRoomCallbacks;
    private readonly BattleField battleField = DuelingBladesInjector.BattleField;
    private readonly ChallengersManager challengersManager = DuelingBladesInjector.ChallengersManager;
    private readonly ILoadLevelUtil loadLevelUtil = DuelingBladesInjector.ILoadLevelUtil;
    private readonly PopupService popupService = DuelingBladesInjector.PopupService;

    private GamePlayer activePlayer;
    private bool isWinner;

    private void Start()
    {
        // Read here rather than in a field initializer, so it picks up whatever player is set when
        // Start runs; the reward handler dereferences this value.
        activePlayer = DuelingBladesInjector.CharactersDataContainer.ActivePlayer;
        battleRoomCallbacks.OnBattleRewardEvent += OnRecievedRewardInfo;
    }

    private void OnDestroy()
    {
        battleRoomCallbacks.OnBattleRewardEvent -= OnRecievedRewardInfo;
    }

    /// <summary>
    /// A matching winner index is checked before the tie id -1, and every other id counts as a
    /// loss. Example: winnerId 1 with local index 0 and timedOut true yields
    /// FAIL_RESULT_BY_YOUR_TIME.
    /// </summary>
    private void OnRecievedRewardInfo(sbyte winnerId, bool timedOut, RewardsPacketData rewardData)
    {
        isWinner = activePlayer.BattleInfo.BattlefieldCharIndex == winnerId;
        if (isWinner)
        {
            if (timedOut)
            {
                SendMessage("BattleResultWindow_Set_State", BattleResultMessageWindow.eState.SUCCESS_RESULT_BY_OPPONENT_TIME);
            }
            else
            {
                SendMessage("BattleResultWindow_Set_State", BattleResultMessageWindow.eState.SUCCESS_RESULT);
            }
        }
        else if (winnerId == -1)
        {
            if (timedOut)
            {
                SendMessage("BattleResultWindow_Set_State", BattleResultMessageWindow.eState.NO_RESULT_BY_TIME);
            }
            else
            {
                SendMessage("BattleResultWindow_Set_State", BattleResultMessageWindow.eState.NO_RESULT_BY_1_TURN);
            }
        }
        else
        {
            if (timedOut)
            {
                SendMessage("BattleResultWindow_Set_State", BattleResultMessageWindow.eState.FAIL_RESULT_BY_YOUR_TIME);
            }
            else
            {
                SendMessage("BattleResultWindow_Set_State", BattleResultMessageWindow.eState.FAIL_RESULT);
            }
        }
        // Unity's SendMessage calls the named method on every MonoBehaviour of this GameObject;
        // the state goes first, then the values, and the window is switched on only after all of
        // them are set.
        SendMessage("BattleResultWindow_Set_Exp", rewardData.Exp);
        SendMessage("BattleResultWindow_Set_Bp", rewardData.Bp);
        SendMessage("BattleResultWindow_Set_Gold", rewardData.Gold);
        SendMessage("BattleResultWindow_Set_Loot", string.Empty);
        SendMessage("BattleResultWindow_On");
    }

    private void PlayOutroDialog(DialogSession dialogSession)
    {
        PlayerControl playerControl = null;
        PlayerControl opponentControl = null;
        // Every creature is reset first; GamePlayer instances go to playerControl and all others
        // to opponentControl, and when several fall into one branch the last one in Creatures
        // order is kept.
        foreach (GameCreature creature in battleField.Creatures)
        {
            setupForDialog(creature);
            if (creature is GamePlayer)
            {
                playerControl = creature.CreatureGameObject.GetComponent<PlayerControl>();
            }
            else
            {
                opponentControl = creature.CreatureGameObject.GetComponent<PlayerControl>();
            }
        }
        GameObject.Find("Camera").GetComponent<CameraController>().GoToTurnView();

        // ExitBattleLevel is handed to the dialog session as its callback rather than being called
        // here.
        dialogSession.Start(playerControl, opponentControl, ExitBattleLevel);
    }

    private void setupForDialog(GameCreature gameCreature)
    {
        gameCreature.CreatureGameObject.transform.position = gameCreature.BattleInfo.StartPosition;
        gameCreature.CreatureGameObject.transform.rotation = gameCreature.BattleInfo.StartRotation;
        gameCreature.CreatureGameObject.GetComponent<PlayerControl>().DoIdle();
    }

    private void ExitBattleLevel()
    {
        // Only player-versus-player battles go back to the battle lobby; every other battle type
        // goes to the main menu.
        DuelingBladesLevel newLevel = (battleField.BattleType == BattleType.NORMAL) ? DuelingBladesLevel.BattleRoom : DuelingBladesLevel.MainMenu;
        // The level load is given a CheckApAfterBattleTask built from the active player and the
        // popup service.
        loadLevelUtil.LoadLevel(newLevel, new CheckApAfterBattleTask(activePlayer, popupService));
    }

}
