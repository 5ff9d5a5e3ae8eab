namespace CalvoTra.DuelingBlades.Popup_Window.Options.ToggleButtons {

    /// <summary>
    /// Graphics quality stored under "Graphics Quality Int Id"; each value is the id of its
    /// toggle, which stores the same key.
    /// </summary>
    public enum GraphicsQualityId {
        LOW = (int)ToggleButtonOptionType.GRAPHICS_LOW,
        MEDIUM = (int)ToggleButtonOptionType.GRAPHICS_MEDIUM,
        HIGH = (int)ToggleButtonOptionType.GRAPHICS_HIGH
    }
}
