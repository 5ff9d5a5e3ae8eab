/*
 * What a slider entry shows: display name, icon name, description and class, plus a usability
 * check.
 */
using CalvoTra.DuelingBlades.Player;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Inn.SliderItems
{
	public interface IItemSlider
	{
		string GetNameToDisplay();
		string GetIconName();
		string GetDescription();
		PlayerClass GetClass();
		bool MeetsUsabilityRequirements();
	}
}
