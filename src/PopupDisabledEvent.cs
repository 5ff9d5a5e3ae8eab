/// <summary>
/// Parameterless callback for when a popup is disabled.
/// </summary>
public delegate void PopupDisabledEvent();
