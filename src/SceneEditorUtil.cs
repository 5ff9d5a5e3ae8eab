/*
 * Is_SceneEditorRuntime always returns false.
 */
using UnityEngine;

public class SceneEditorUtil : MonoBehaviour {

    public static bool Is_SceneEditorRuntime() {

        return false;
    }
}
