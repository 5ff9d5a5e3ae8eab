using UnityEngine;

/// <summary>
/// Settings on the root of a GUI that is switched on with SetActiveRecursively: Init turns the
/// parts that start hidden (result windows, sub menus) back off after the whole GUI was turned on.
/// </summary>
public class GUIManagerSettings : MonoBehaviour
{
    public GameObject[] HiddenOnInit;

    public void Init()
    {
        foreach (GameObject hiddenObject in HiddenOnInit)
        {
            hiddenObject.SetActiveRecursively(false);
        }
    }
}
