/*
 * Sets up the dependency injector when this component wakes, then logs the elapsed real time in
 * seconds as a warning.
 */
using CalvoTra.DuelingBlades.Injection;
using UnityEngine;

public class DuelingBladesDIHelper : MonoBehaviour {
    
    void Awake() {
        var start = Time.realtimeSinceStartup;

        DuelingBladesInjector.InitializeInjector();
        
        var end = Time.realtimeSinceStartup;

        Debug.LogWarning("DuelingBladesInjector init time: " + (end-start));
    }
}
