using CalvoTra.DuelingBlades.Injection;
using UnityEngine;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.DuelingBlades.Notifications;

namespace CalvoTra.DuelingBlades.Notifications.SM {
    /// <summary>
    /// Handles receiving notifications from the Game Server. These notifications
    /// are informative messages that will be shown on screen to keep user
    /// updated on global/local events.
    /// </summary>
	public class SM_NOTIFICATION_REQUEST : ServerRequestImpl<SM_NOTIFICATION> {

        private NotificationService notificationService = DuelingBladesInjector.NotificationService;

        /// <summary>
        /// Hands the decoded request to the notification service, which queues it for the
        /// notification bar.
        /// </summary>
        protected override void run(SM_NOTIFICATION serverPacket) {
            notificationService.FireNotification(serverPacket.Request);
        }
	}

}
