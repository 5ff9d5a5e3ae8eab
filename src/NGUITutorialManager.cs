/// <summary>
/// Tutorial manager of the NGUI screens; dragging in the sliders is held while one of its states
/// runs.
/// </summary>
public class NGUITutorialManager : TutorialManager
{
    public bool IsTutorialActive()
    {
        return currentState != null;
    }
}
