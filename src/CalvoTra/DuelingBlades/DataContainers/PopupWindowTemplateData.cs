/*
 * Holds popup window templates keyed by int id, with Reload as the member for populating them
 * again.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.UnityCommons.XML;

namespace CalvoTra.DuelingBlades.DataContainers
{
	public interface PopupWindowTemplateData
	{
		Dictionary<int, PopupWindowTemplate> PopupWindowTemplates { get; }
	
		void Reload();
	}
}
