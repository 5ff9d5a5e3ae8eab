/*
 * Tracks one batch of loading tasks as it runs. The constructor takes them already sorted by
 * interface. The expected order of calls is StartPreloadingTasks, then Init, then Update once per
 * frame until IsDone. Progress tasks run one at a time in array order, and each starts only when
 * the one before reports exactly 1. Progress is the mean of the tasks' progress, counting tasks
 * not yet reached as 0. The driver runs PostLoadingTasks after IsDone.
 */
using System.Collections.Generic;
using CalvoTra.UnityCommons.Util.Loading;
using UnityEngine;

namespace CalvoTra.UnityCommons.Util
{
    public class LoadingStatus
    {
        public const int STATUS_COMPLETE = 1;

        private readonly IProgressLoadingTask[] loadingTasks;
        readonly IEnumerable<IPreLoadingTask> preLoadingTasks;
        public readonly IEnumerable<IPostLoadingTask> PostLoadingTasks;

        public bool Initialized = false;

        /// <summary>
        /// Keeps the first LevelLoadingTask found; HasLevelLoadingTask reports whether one exists.
        /// </summary>
        public LoadingStatus(IEnumerable<IPreLoadingTask> preLoadingtasks, IProgressLoadingTask[] loadingTasks, IEnumerable<IPostLoadingTask> postLoadingTasks) {
            preLoadingTasks = preLoadingtasks;
            this.loadingTasks = loadingTasks;
            PostLoadingTasks = postLoadingTasks;
            foreach (IProgressLoadingTask loadingTask in loadingTasks) {
                if (loadingTask is LevelLoadingTask) {
                    activeLevelLoadingTask = (LevelLoadingTask) loadingTask;
                    break;
                }
            }
        }

        public bool HasLevelLoadingTask
        {
            get { return !(activeLevelLoadingTask == null); }
        }

        internal void StartPreloadingTasks() {
            foreach (IPreLoadingTask preLoadingTask in preLoadingTasks) {
                preLoadingTask.StartPreLoadingTask();
            }
        }

        internal void Init() {
            // The guard covers an empty batch; updateTotalProgress then sets progress to 1, so
            // IsDone is true at once.
            if (currentLoadingTaskIndex < loadingTasks.Length) {
                loadingTasks[currentLoadingTaskIndex].Run();
            }
            updateTotalProgress();
            Initialized = true;
        }

        internal void Update() {
            // Advances by at most one task per call, so every task takes at least one frame. The
            // exact comparison with 1 means a task that never reports exactly 1 stalls the batch.
            if (currentLoadingTaskIndex < loadingTasks.Length && (loadingTasks[currentLoadingTaskIndex].Progress == STATUS_COMPLETE)) {
                currentLoadingTaskIndex++;
                if (currentLoadingTaskIndex < loadingTasks.Length) {
                    Debug.LogWarning("Loading next tsak:!: " + loadingTasks[currentLoadingTaskIndex]);
                    loadingTasks[currentLoadingTaskIndex].Run();
                }
            }
            updateTotalProgress();
        }

        /// <summary>
        /// Example: with 4 tasks and the index at 1, where task 0 reports 1 and task 1 reports 0.5,
        /// the total is (1 + 0.5) / 4 = 0.375. Once the index passes the end, every task is
        /// counted, and all reporting 1 gives exactly 1.
        /// </summary>
        private void updateTotalProgress() {
            totalProgress = 0f;
            for (int i = 0; i < loadingTasks.Length; i++) {
                IProgressLoadingTask loadingTask = loadingTasks[i];
                // Tasks before and at the current index are polled every call; reading Progress on
                // a LevelLoadingTask also triggers its one-time asset cleanup.
                totalProgress += (i > currentLoadingTaskIndex ? 0f : loadingTask.Progress);
            }
            if (loadingTasks.Length== 0) {
                totalProgress = 1f;
            } else {
                totalProgress /= loadingTasks.Length;
            }

            // Clamps the result into 0 to 1.
            if (totalProgress > STATUS_COMPLETE) {
                totalProgress = STATUS_COMPLETE;
            } else if (totalProgress < 0) {
                totalProgress = 0;
            }
        }   

        public float Progress {
            get { return totalProgress; }
        }

        private float totalProgress;
        private LevelLoadingTask activeLevelLoadingTask;

        public bool IsDone {
            // Exact equality; it holds only when the clamped average is 1.
            get { return totalProgress == STATUS_COMPLETE; } 
        }

        /// <summary>
        /// Index of the running progress task; it starts at 0 and equals the array length once all
        /// tasks have finished.
        /// </summary>
        private int currentLoadingTaskIndex;
    }
}
