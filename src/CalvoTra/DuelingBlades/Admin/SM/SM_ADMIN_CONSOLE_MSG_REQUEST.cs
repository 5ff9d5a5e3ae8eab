using CalvoTra.DuelingBlades.Injection;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.DuelingBlades.Admin.SM
{
    public class SM_ADMIN_CONSOLE_MSG_REQUEST : ServerRequestImpl<SM_ADMIN_CONSOLE_MSG>
    {
        private readonly AdminCommandCallbacks adminCommandCallbacks = DuelingBladesInjector.AdminCommandCallbacks;

        /// <summary>
        /// Hands the server's answer to the admin console, which appends it to its output.
        /// </summary>
        protected override void run(SM_ADMIN_CONSOLE_MSG serverPacket)
        {
            adminCommandCallbacks.BroadcastAdminConsoleMsg(serverPacket.Message);
        }
    }
}
