/*
 * Pairs each outgoing slot machine request with an incoming call. RequestSlotMachineSettings is
 * answered by ReceivedSlotMachineSettings, and SpinForReward is answered by ReceivedSpinResult.
 * The arguments of those incoming calls match the OnReceivedSlotMachineSettings and OnSpinResult
 * event signatures.
 */
using System;
using CalvoTra.Duelingblades.Rewards;

namespace CalvoTra.DuelingBlades.SlotMachine
{
	public interface SlotMachineService
	{
		event Action<SlotMachineSettings> OnReceivedSlotMachineSettings;
		event Action<SlotMachineSpinResultType, PlayerReward> OnSpinResult;
		event Action OnRequestExitSlotMachine;
		
		void RequestSlotMachineSettings ();
		void ReceivedSlotMachineSettings (SlotMachineSettings sms);
		void ReceivedSpinResult (SlotMachineSpinResultType result, PlayerReward reward);
		bool SpinForReward (bool uberSpin);
		void RequestExitSlotMachine ();
	}
}
