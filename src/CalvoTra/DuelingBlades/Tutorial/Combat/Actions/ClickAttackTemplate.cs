/*
 * Settings for ClickAttackActionEntity: the inclusive direction range and the dialog prefab.
 */
using System;
using CalvoTra.DuelingBlades.Tutorial.Click;
using CalvoTra.UnityCommons;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Tutorial.Combat.Actions
{
    [Serializable]
    public class ClickAttackTemplate : ActionTemplate
    {
	    public int MinAngle;
	    public int MaxAngle;
        public GameObject DialogPrefab;
    }
}
