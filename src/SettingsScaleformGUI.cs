/// <summary>
/// A settings view that adds nothing to the base event behavior.
/// </summary>
public class SettingsScaleformGUI : SettingsGUI
{

}
