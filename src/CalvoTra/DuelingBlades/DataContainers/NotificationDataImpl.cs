/*
 * Loads notification templates from a static XML resource into a dictionary keyed by id, which
 * NotificationTemplates exposes directly. Each notification element needs an id and a message, and
 * expiration_time is optional.
 */
namespace CalvoTra.DuelingBlades.DataContainers
{
    using System.Collections.Generic;

    using CalvoTra.DuelingBlades.Notifications;
    using CalvoTra.UnityCommons.XML;

    /// <summary>
    /// Impl of NotificationData
    /// </summary>
    public class NotificationDataImpl : XMLDataImpl, NotificationData
    {
        /// <summary>
        /// Filled only by parseXml; if ids repeat, the last element wins.
        /// </summary>
        private readonly Dictionary<int, NotificationTemplate> notifications;
        #region Static Strings 
    
        private static readonly string DATA_XML_FILE = "StaticData/notifications";
        private static readonly string NOTIFICATION_NODE_NAME = "notification";
        private static readonly string NOTIFICATION_ID_ATTR_NAME = "id";
        private static readonly string NOTIFICATION_MESSAGE_ATTR_NAME = "message";
        private static readonly string NOTIFICATION_EXPIRATION_TIME_ATTR_NAME = "expiration_time";
        #endregion

        #region Constructors
    
        public NotificationDataImpl(XMLParser xmlParser)
            : base(xmlParser)
        {
            notifications = new Dictionary<int, NotificationTemplate>();
        }
        #endregion

        protected override string GetXmlFilePath()
        {
            return DATA_XML_FILE;
        }

        public Dictionary<int, NotificationTemplate> NotificationTemplates
        {
            // Returns the live dictionary, not a copy.
            get { return notifications; }
        }

        /// <inheritdoc />
        protected override void parseXml(XMLElement rootElement)
        {
            foreach (XMLNode notificationNode in rootElement.GetChildren(NOTIFICATION_NODE_NAME))
            {
                var id = notificationNode.AttributesMap[NOTIFICATION_ID_ATTR_NAME].IntValue();
                var message = notificationNode.AttributesMap[NOTIFICATION_MESSAGE_ATTR_NAME].value;

                // When expiration_time is absent, the template gets 0.
                float expirationTime = 0;
                if (notificationNode.AttributesMap.ContainsKey(NOTIFICATION_EXPIRATION_TIME_ATTR_NAME))
                {
                    expirationTime =
                        notificationNode.AttributesMap[NOTIFICATION_EXPIRATION_TIME_ATTR_NAME].FloatValue();
                }

                notifications[id] = new NotificationTemplate(id, message, expirationTime);
            }
        }
    }
}
