/*
 * Names popup toggle buttons: NONE plus three graphics quality levels.
 */
namespace CalvoTra.DuelingBlades.Popup_Window.Options
{
	public enum ToggleButtonOptionType
	{
		NONE,
		GRAPHICS_LOW,
		GRAPHICS_MEDIUM,
		GRAPHICS_HIGH
	}

}
