/*
 * Names the parts of a popup, such as DIM, BG, FRAME, MESSAGES and CLOSE_BUTTON.
 */
namespace CalvoTra.DuelingBlades.Popup_Window
{
	public enum PopupGUIElementType { DIM, BG, FRAME, MESSAGES, BUTTONS, TOGGLE_BUTTONS, SLIDERS, IMAGES, CLOSE_BUTTON }
}
