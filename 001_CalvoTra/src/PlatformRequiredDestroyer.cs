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
        // Every value other than Android destroys the object, whatever platform is running.
        if (PlatformRequirement != RuntimePlatform.Android) {
            Debug.Log("[PLATFORM REQURIED DESTROYER] Destroying: " + gameObject.name);
            Destroy(gameObject);
        }
    }
}
