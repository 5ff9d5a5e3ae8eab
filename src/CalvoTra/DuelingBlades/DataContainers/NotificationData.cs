/*
 * Exposes notification templates as a dictionary keyed by int id.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Notifications;

namespace CalvoTra.DuelingBlades.DataContainers
{
	public interface NotificationData
	{
		Dictionary<int, NotificationTemplate> NotificationTemplates { get; }
		
	}
}
