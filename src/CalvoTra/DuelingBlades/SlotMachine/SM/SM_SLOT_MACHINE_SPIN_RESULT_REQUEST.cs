/*
 * Forwards the spin result packet received from the server to the injected slot machine service.
 * It passes the packet's result type and reward unchanged, so the service and its GUI can settle
 * the current spin.
 */
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.DuelingBlades.SlotMachine.SM;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.SlotMachine;

namespace CalvoTra.Duelingblades.SlotMachine.SM
{
	public class SM_SLOT_MACHINE_SPIN_RESULT_REQUEST : ServerRequestImpl<SM_SLOT_MACHINE_SPIN_RESULT> 
	{
		private SlotMachineService slotMachineService = DuelingBladesInjector.SlotMachineService;
		
		protected override void run (SM_SLOT_MACHINE_SPIN_RESULT serverPacket)
		{
			slotMachineService.ReceivedSpinResult(serverPacket.Result, serverPacket.Reward);
		}
}
}
