/*
 * Serializable tutorial action settings that add a dialog prefab to instantiate and a
 * camera-objects flag.
 */
using System;
using CalvoTra.DuelingBlades.Tutorial.Click;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Tutorial.Combat.Actions {
    [Serializable]
    public class NGUIDialogTemplate : ActionTemplate {
        public GameObject DialogPrefab;
        public bool EnableCameraObjects;
    }
}
