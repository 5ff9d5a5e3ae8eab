/*
 * Handles the server's shutdown state packet. It fires a restart-soon notification when shutdown
 * begins and a restart-aborted one when it ends, then records the flag in the static
 * ServerShutdownState.IsInShutdown for other code to read.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Notifications;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.DuelingBlades.Shutdown.SM {
    public class SM_SET_SHUTDOWN_STATE_REQUEST : ServerRequestImpl<SM_SET_SHUTDOWN_STATE> {
        private NotificationService notificationService = DuelingBladesInjector.NotificationService;

        protected override void run(SM_SET_SHUTDOWN_STATE serverPacket) {
            if (serverPacket.InShutdown)
                notificationService.FireNotification(new NotificationRequest(NotificationIds.SERVER_WILL_RESTART_SOON));
            else
                notificationService.FireNotification(new NotificationRequest(NotificationIds.SERVER_RESTART_ABORTED));

            ServerShutdownState.IsInShutdown = serverPacket.InShutdown;
        }
    }
}
