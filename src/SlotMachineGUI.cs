/*
 * Declares the two callbacks a slot machine view must implement to receive settings and spin
 * results from the service.
 */
using CalvoTra.DuelingBlades.SlotMachine;
using CalvoTra.Duelingblades.Rewards;
using UnityEngine;

public abstract class SlotMachineGUI : MonoBehaviour
{

    public abstract void OnReceivedSpinSettings(SlotMachineSettings slotMachineSettings);

    public abstract void OnReceivedSpinResult(SlotMachineSpinResultType result, PlayerReward reward);
}
