/*
 * Comparable item reporting separate prices in gold, credits and diamonds.
 */
using System;

namespace CalvoTra.DuelingBlades.Inn.SliderItems
{
	public interface IPricedItem : IComparable<IPricedItem>
	{
		int GetGoldPrice();

		int GetCreditsPrice();

	    int GetDiamondsPrice();
	}
}
