/*
 * Serializable data naming a tutorial state and the state that follows it.
 */
using System;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Tutorial.Click {

    [Serializable]
    public class NGUIActionTemplate  {
        public string TutorialStateName;
        public string NextTutorialState;
    }
}
