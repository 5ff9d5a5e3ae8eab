using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.SlotMachine;

namespace CalvoTra.DuelingBlades.Admin
{
    /// <summary>
    /// 'slot_spin' spins the open slot machine, 'slot_spin uber' makes it an uber spin; the result
    /// is printed to the console when it arrives. Needs the settings first ('slot_settings').
    /// </summary>
    public class SlotMachineSpinCommand : AdminClientCommand
    {
        private const string COMMAND = "slot_spin";
        private const string UBER_ARGUMENT = "uber";

        private readonly SlotMachineService slotMachineService = DuelingBladesInjector.SlotMachineService;

        public override void Init()
        {
            slotMachineService.OnSpinResult += (result, reward) => adminConsoleGUI.AppendConsoleMessage("Spin " + result + ": " + reward);
        }

        public override bool Handle(string msg)
        {
            string[] args = msg.Split(' ');
            if (args[0] != COMMAND)
            {
                return false;
            }

            bool uberSpin = args.Length > 1 && args[1] == UBER_ARGUMENT;
            if (!slotMachineService.SpinForReward(uberSpin))
            {
                adminConsoleGUI.AppendConsoleMessage("Not enough diamonds to spin.");
            }
            return true;
        }
    }
}
