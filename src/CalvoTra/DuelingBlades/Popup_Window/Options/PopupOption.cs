namespace CalvoTra.DuelingBlades.Popup_Window.Options {

	/// <summary>
	/// Base of everything a popup is opened with: texts, buttons, sliders, toggle buttons and
	/// images. The popup GUIs sort the options by their type.
	/// </summary>
	public abstract class PopupOption {
	}
}
