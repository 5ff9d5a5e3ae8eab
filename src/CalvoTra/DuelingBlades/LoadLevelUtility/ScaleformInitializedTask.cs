/*
 * A loading step that implements both loading-task interfaces, with an empty Run and a Progress
 * getter that returns a constant.
 */
using System;
using UnityEngine;
using CalvoTra.UnityCommons.Util.Loading;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Popup_Window;

namespace CalvoTra.DuelingBlades.LoadLevelUtility
{
    public class ScaleformInitializedTask : ILoadingTask, IProgressLoadingTask
    {
        /// <summary>
        /// The class has no fields, so construction sets nothing up.
        /// </summary>
        public ScaleformInitializedTask() {
        }
        
        //ILoadingTask
        public void Run () {

        }
        
        // IProgressLoadingTask
        public float Progress {
            get { 
                // This always reports 0 progress and does no work.
                return 0; 
            }
        }
    }
}
