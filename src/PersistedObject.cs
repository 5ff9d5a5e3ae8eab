using UnityEngine;

/// <summary>
/// Keeps its GameObject alive across scene loads.
/// </summary>
public class PersistedObject : MonoBehaviour {
    private void Awake() {
        DontDestroyOnLoad (gameObject);
    }
}
