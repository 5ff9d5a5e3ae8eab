/*
 * Popup layout group kinds: message, button, slider or toggle button.
 */
namespace CalvoTra.DuelingBlades.Popup_Window
{
	public enum LayoutGroupType
	{
		MESSAGE, BUTTON, SLIDER, TOGGLE_BUTTON
	}
}
