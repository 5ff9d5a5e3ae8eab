using UnityEngine;

/// <summary>
/// Base of the screen controllers that GUIManager switches between. Init runs once, when the
/// manager first enables the controller; guiEnabled tells whether its screen is the one shown.
/// </summary>
public abstract class GUIController : MonoBehaviour
{
    protected internal GUIManager guiManager;

    protected bool guiEnabled;

    public abstract void Init();

    /// <summary>
    /// Set by GUIManager when the screen is shown or left; overrides show or hide their own
    /// objects and then call the base setter.
    /// </summary>
    public virtual bool EnabledGUI
    {
        get { return guiEnabled; }
        set { guiEnabled = value; }
    }
}
