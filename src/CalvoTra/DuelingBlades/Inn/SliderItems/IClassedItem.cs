/*
 * Item tied to a PlayerClass and comparable to others, with CheckOwnedClasses as a two-item int
 * comparison.
 */
using System;
using CalvoTra.DuelingBlades.Player;

namespace CalvoTra.DuelingBlades.Inn.SliderItems
{
	public interface IClassedItem : IComparable<IClassedItem>
	{
		PlayerClass GetClass();
        int CheckOwnedClasses(IClassedItem a, IClassedItem b);
	}

}
