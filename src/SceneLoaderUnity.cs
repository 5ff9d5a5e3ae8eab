/*
 * A scene loader that shows no tip and does nothing when the scene has loaded.
 */
using UnityEngine;

public class SceneLoaderUnity : SceneLoader
{
    protected override void LoadRandomTip()
    {

    }

    protected override void OnSceneLoaded()
    {
    }
}
