/*
 * Chooses whether a popup slider runs horizontally or vertically.
 */
namespace CalvoTra.DuelingBlades.Popup_Window
{
	public enum SliderAlignmentType {
		HORIZONTAL, 
		VERTICAL
	}


}
