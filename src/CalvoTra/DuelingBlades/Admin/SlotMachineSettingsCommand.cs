using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.SlotMachine;

namespace CalvoTra.DuelingBlades.Admin
{
    /// <summary>
    /// 'slot_settings' asks the server for the slot machine settings, which opens the slot machine,
    /// and prints them to the console when they arrive.
    /// </summary>
    public class SlotMachineSettingsCommand : AdminClientCommand
    {
        private const string COMMAND = "slot_settings";

        private readonly SlotMachineService slotMachineService = DuelingBladesInjector.SlotMachineService;

        public override void Init()
        {
            slotMachineService.OnReceivedSlotMachineSettings += settings => adminConsoleGUI.AppendConsoleMessage(settings.ToString());
        }

        public override bool Handle(string msg)
        {
            if (msg != COMMAND)
            {
                return false;
            }

            slotMachineService.RequestSlotMachineSettings();
            return true;
        }
    }
}
