using CalvoTra.DuelingBlades.Injection;
using UnityEngine;

/// <summary>
/// Displays a 5-second notification messages on a NGUI label.
/// </summary>
public class NotificationBar : MonoBehaviour {

    /// <summary>
    /// Time in seconds between showing notifications.
    /// </summary>
    public const float NOTIFICATION_DELAY = 5f;

    /// <summary>
    /// Time in seconds indicating when last notification was displayed.
    /// </summary>
    private float lastNotificationCheck;

    /// <summary>
    /// PlayMaker state machine that animates showing notifications.
    /// </summary>
    private PlayMakerFSM fsm;

    private CalvoTra.DuelingBlades.GUIUtility.GUIStateService guiStateService
        = DuelingBladesInjector.GUIStateService;
    
    private CalvoTra.DuelingBlades.Notifications.NotificationService notificationService
        = DuelingBladesInjector.NotificationService;

    private bool checkNotifications = true;

    /// <summary>
    /// NGUI label to display notification labels on.
    /// </summary>
    public UILabel lblMessage;
    
	// Use this for initialization
	void Start () {
        fsm = GetComponent<PlayMakerFSM>();
        if (notificationService != null) {
            notificationService.OnNewNotificationAvailable += OnNewNotificationAvailable;
        }
	}

    void OnDestroy() {
        if (notificationService != null) {
            notificationService.OnNewNotificationAvailable
                -= OnNewNotificationAvailable;
        }
    }

    private void OnNewNotificationAvailable() {
        checkNotifications = true; // force update
    }

	// Update is called once per frame
	void Update () {
        // Once the queue is found empty, polling stops until the service raises a new notification
        // event.
        if (!checkNotifications || notificationService == null) {
            return;
        }

        float currentTime = Time.time;
        // Shows a new message only after more than 5 seconds since the last one was shown, so each
        // message stays on screen for at least that long.
        if ((lastNotificationCheck + NOTIFICATION_DELAY) < currentTime) {
            
            string notification = notificationService.GetNextNotification();
            
            if (notification != null) {
                // The timer only restarts when a message is actually shown, so an empty check does
                // not delay the next message.
                lastNotificationCheck = currentTime;
                lblMessage.text = notification;
                // The PlayMaker FSM on this object must have a SHOW event that plays the
                // animation.
                fsm.Fsm.Event("SHOW");
            }
            else {
                checkNotifications = false;
            }
        }
	}
}
