/*
 * Turns server notification packets into display strings. Each NotificationRequest carries an id
 * and tab-separated variable values read from the packet. FireNotification looks up the matching
 * NotificationTemplate, stamps the request with the current Time.time, queues it and raises
 * OnNewNotificationAvailable. GetNextNotification later dequeues requests in arrival order, drops
 * expired ones and returns the template message with its placeholders filled.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.DataContainers;
using UnityEngine;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Notifications {
    
    /// <summary>
    /// Ids that should match keys in notificationData.NotificationTemplates, since FireNotification
    /// rejects any id without a template.
    /// </summary>
    public class NotificationIds {
        public static readonly byte YOUR_ALLY_JUST_LOGGED_IN = 2;
        public static readonly byte YOUR_FRIEND_JUST_STARTED_PLAYING_DB = 3;
        public static readonly byte SERVER_WILL_RESTART_SOON = 16;
        public static readonly byte SERVER_RESTART_ABORTED = 17;
    }

    public class NotificationRequest : IPacketData {
        public byte NotificationId;
        /// <summary>
        /// Defaults to an empty array so that ProcessNotification can read Length on requests that
        /// were built without values.
        /// </summary>
        public string[] VariableValues = new string[0];
        public float CreationTime;

        public NotificationTemplate notificationTemplate;

        public NotificationRequest() { 
        }

        public NotificationRequest(byte id) {
            this.NotificationId = id;
        }

        public NotificationRequest(byte id, params string[] variablesValues) {
            this.NotificationId = id;
            this.VariableValues = variablesValues;
        }

        private static readonly char SEPARATOR = '\t';

        /// <summary>
        /// Requests are only read from packets; writing one throws NotSupportedException.
        /// </summary>
        public void writeMe(IProtocol protocol, ByteBuffer writeBuffer) {
            throw new System.NotSupportedException();
        }

        public void readMe(IProtocol protocol, ByteBuffer readBuffer) {
            NotificationId = protocol.readByte(readBuffer);
            // The values arrive as one tab-separated string. An empty string still splits into one
            // empty value, which then replaces "{{0}}" with nothing.
            VariableValues = protocol.readString(readBuffer).Split(SEPARATOR);
        }

        public override string ToString() {
            return string.Format("NotificationRequest [NotificationId={0}, VariableValues={1}, notificationTemplate={2}]",
                                 NotificationId, string.Join(",", VariableValues), notificationTemplate);
        }

        /// <summary>
        /// A template expiration of 0 or less means the request never expires. For example, created
        /// at 10s with an expiration of 30, the request is expired once Time.time passes 40.
        /// </summary>
        internal bool IsExpired() {
            float expireTime = notificationTemplate.GetExpirationTime();
            if (expireTime > 0) {
                float currentTime = Time.time;
                float expirationThreshold = CreationTime + expireTime;
                return currentTime > expirationThreshold;
            }
            return false;
        }
    }

    public class NotificationService {

        public delegate void NewNotificationsAvailableEvent();
        public event NewNotificationsAvailableEvent OnNewNotificationAvailable;

        public NotificationData notificationData;

	    private Queue<NotificationRequest> Requests 
                = new Queue<NotificationRequest>();

        /// <summary>
        /// A request with an unknown id is logged and dropped, so it is never queued and listeners
        /// are not told about it.
        /// </summary>
        internal void FireNotification(NotificationRequest notificationRequest) {
            NotificationTemplate template;
            notificationData.NotificationTemplates.TryGetValue(notificationRequest.NotificationId, out template);
    
            if (template == null) {
                Debug.LogError("There is no notification with id: " + notificationRequest.NotificationId);
            }
            else {
                notificationRequest.notificationTemplate = template;
                // Stamped on arrival, which starts the expiration clock before the request is
                // shown.
                notificationRequest.CreationTime = Time.time;
                Requests.Enqueue(notificationRequest);

                if (OnNewNotificationAvailable != null) {
                    OnNewNotificationAvailable();
                }
            }
        }

        /// <summary>
        /// Discards expired requests until it reaches one that can be shown; returns null when the
        /// queue is empty or only held expired entries.
        /// </summary>
        internal string GetNextNotification() {
            while (Requests.Count > 0) {
                var request = Requests.Dequeue();
                if (request.IsExpired()) {
                    continue;
                }
                return ProcessNotification(request);
            }
            return null;
        }

        private string ProcessNotification(NotificationRequest request) {
            // Looks the template up again by id, which succeeds because FireNotification queued
            // only ids that had a template.
            var template = notificationData.NotificationTemplates[request.NotificationId];
            
            string msg = template.GetMessage();
            if (request.VariableValues.Length > 0) {
                for (int i=0; i<request.VariableValues.Length; i++) {
                    string value = request.VariableValues[i];
                    // Index i fills the "{{i}}" placeholder, so values ["Ann","3"] turn "{{0}} won
                    // {{1}}" into "Ann won 3".
                    msg = msg.Replace("{{" + i + "}}", value);
                }
            }
            return msg;
        }
    }
}
