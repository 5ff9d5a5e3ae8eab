/*
 * Holds one timed item effect: the duration template that grants it and the time it ends.
 */
using System;

namespace CalvoTra.DuelingBlades.Items
{
	public class ItemEffect
	{
		public DateTime EndTime;
		
		public readonly DurationItemTemplate ItemTemplate;
	
		public ItemEffect (DateTime endTime, DurationItemTemplate itemTemplate)
		{
			this.EndTime = endTime;
			this.ItemTemplate = itemTemplate;
		}
		
		/// <summary>
		/// Shared placeholder returned when no effect is active; its template is null and its
		/// EndTime is fixed when the type is initialized.
		/// </summary>
		public static ItemEffect NULL_EFFECT = new ItemEffect(DateTime.UtcNow, null);

		public override string  ToString ()
		{
			return "[Item Effect endTime: " + EndTime + " template name " + ItemTemplate + "]";
		}
	}

}
