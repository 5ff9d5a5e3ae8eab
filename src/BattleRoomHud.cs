/*
 * Abstract base for a battle HUD: subclasses receive turn, enemy and result calls from outside and
 * answer through two events, raised only via the protected RewardSpin and ExitBattle helpers,
 * which check for subscribers so raising with none does nothing.
 */
using System;
using CalvoTra.DuelingBlades.BattleRoom.PacketData;
using CalvoTra.DuelingBlades.Npc;
using CalvoTra.DuelingBlades.Player;
using UnityEngine;

public abstract class BattleRoomHud : MonoBehaviour
{
    public bool IsCombatTutorialEnabled;

    public delegate void ExitBattleFunction();

    public event ExitBattleFunction RequestExitBattle;
    public event Action RequestSpinInformation;

    public abstract void TURN_STARTED(byte actionChooseTime);

    public abstract void SET_TURNS_LEFT(byte turnsLeft);

    public abstract void ACTION_CHOOSE_END();

    public abstract void SET_ENEMY(GameNpc enemy);

    public abstract void SET_ENEMY(GamePlayer enemy);

    public abstract void DisplayResultsInfo(sbyte winnerId, bool timedOut, RewardsPacketData rewardInfo);

    protected void RewardSpin()
    {
        if (RequestSpinInformation != null)
        {
            RequestSpinInformation();
        }
    }

    protected void ExitBattle()
    {
        if (RequestExitBattle != null)
        {
            RequestExitBattle();
        }
    }
}
