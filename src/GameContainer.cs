/*
 * A MonoBehaviour that forwards Unity's OnDestroy and FixedUpdate callbacks to assignable
 * delegates, so other code can hook them; each call is skipped while its delegate is unassigned.
 */
using System;
using UnityEngine;

public class GameContainer : MonoBehaviour
{
    public static readonly string GAME_CONTAINER_OBJECT_NAME = "_GameContainer";

    public static readonly int Version = 1000;

    public Action CallOnDestroy;
    public Action CallFixedUpdate;

    private void OnDestroy()
    {
        if (CallOnDestroy != null) CallOnDestroy();
    }

    private void FixedUpdate()
    {
        if (CallFixedUpdate != null) CallFixedUpdate();
    }
}
