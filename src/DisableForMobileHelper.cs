/*
 * Declares a static method that takes a MonoBehaviour; its body performs no action.
 */
using UnityEngine;

public class DisableForMobileHelper {
    public static void disableForMobile(MonoBehaviour monoBehaviourObject) {
    }
}
