using UnityEngine;

/// <summary>
/// A dummy script that destroys the object if running on editor, but not required device
/// </summary>
public class PlatformRequiredDestroyer : MonoBehaviour {
    /// <summary>
    /// The platform requirement (e.g. destroy if running on NOT on iPhone, but from editor)
    /// </summary>
    public RuntimePlatform PlatformRequirement;

    private void Awake() {
        // Destroy the object unless running on the required platform.
        if (PlatformRequirement != Application.platform) {
            Debug.Log("[PLATFORM REQURIED DESTROYER] Destroying: " + gameObject.name);
            Destroy(gameObject);
        }
    }
}
