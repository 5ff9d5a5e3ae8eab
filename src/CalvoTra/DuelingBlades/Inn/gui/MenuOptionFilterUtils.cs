/*
 * Treats every filter except Other as a filter for equippable items.
 */
namespace CalvoTra.DuelingBlades.Inn.gui
{
	public class MenuOptionFilterUtils
	{
		public static bool IsEquippableFilter( MenuOptionFilter filter ) {
			return filter != MenuOptionFilter.Other;
		}
	}
}
