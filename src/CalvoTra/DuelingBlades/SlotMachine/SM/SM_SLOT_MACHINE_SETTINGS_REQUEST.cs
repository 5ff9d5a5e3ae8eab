/*
 * Handles the server's slot machine settings packet by passing its Settings straight to the slot
 * machine service. The service is taken from the injector when the handler is constructed.
 */
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.SlotMachine.SM;
using CalvoTra.DuelingBlades.SlotMachine;

namespace CalvoTra.Duelingblades.SlotMachine.SM
{
    public class SM_SLOT_MACHINE_SETTINGS_REQUEST : ServerRequestImpl<SM_SLOT_MACHINE_SETTINGS>
    {
        private SlotMachineService slotMachineService = DuelingBladesInjector.SlotMachineService;

        public SM_SLOT_MACHINE_SETTINGS_REQUEST()
        {
        }

        protected override void run(SM_SLOT_MACHINE_SETTINGS serverPacket)
        {
            slotMachineService.ReceivedSlotMachineSettings(serverPacket.Settings);
        }
    }
}
