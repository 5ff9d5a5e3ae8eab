/*
 * Exposes appearance templates as a dictionary keyed by int id, as one kind of IXMLData.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Player.Appearance;
using CalvoTra.UnityCommons.XML;

namespace CalvoTra.DuelingBlades.DataContainers
{
	public interface IAppearanceTemplateData : IXMLData
	{
		Dictionary<int, AppearanceTemplate> AppearanceTemplateMap { get; }
	}
}
