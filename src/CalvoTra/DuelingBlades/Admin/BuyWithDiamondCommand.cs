/*
 * Admin console command: Handle splits the line on single spaces and, when the first word matches,
 * asks the diamond purchase service for the commodity. The result is printed later by the handler
 * that Init subscribes.
 */
using CalvoTra.DuelingBlades.Diamonds;
using CalvoTra.DuelingBlades.Injection;

namespace CalvoTra.DuelingBlades.Admin
{
    /// <summary>
    /// 'buy_diamond COMMODITY_ID' buys that commodity with diamonds; the result is printed to the
    /// console when it arrives.
    /// </summary>
    public class BuyWithDiamondCommand : AdminClientCommand
    {
        private const string COMMAND = "buy_diamond";

        private readonly DiamondPurchaseService diamondPurchaseService = DuelingBladesInjector.DiamondPurchaseService;

        public override void Init()
        {
            // Each finalized purchase that the service reports is printed here, whoever requested
            // it.
            diamondPurchaseService.OnPurchaseFinalized += (commodityId, result) => adminConsoleGUI.AppendConsoleMessage("Buy " + commodityId + " with diamonds: " + result);
        }

        public override bool Handle(string msg)
        {
            string[] args = msg.Split(' ');
            if (args[0] != COMMAND)
            {
                return false;
            }

            // Only the first argument is used, so 'buy_diamond 7 x' requests 7. A bare
            // 'buy_diamond' prints the usage text but still counts as handled.
            if (args.Length < 2)
            {
                adminConsoleGUI.AppendConsoleMessage("Usage: " + COMMAND + " COMMODITY_ID");
            }
            else if (!diamondPurchaseService.RequestPurchase(args[1]))
            {
                adminConsoleGUI.AppendConsoleMessage("A purchase of " + args[1] + " is already waiting for its result.");
            }
            return true;
        }
    }
}
