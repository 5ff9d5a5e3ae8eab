/*
 * Keeps this component only on mobile platforms; elsewhere it destroys itself in Start, leaving
 * its GameObject in place.
 */
using UnityEngine;

public class InitializationContainer : MonoBehaviour {

    public static bool IsInitialized = false;
    public const string GAME_OBJECT_NAME = "_InitializationContainer";

    void Start() {
        Debug.Log("wf1");
        if (PlatformHelper.isMobilePlatform()) {
            Debug.Log("wf2");
            
        } else {
            Destroy(this);
        }
    }
}
