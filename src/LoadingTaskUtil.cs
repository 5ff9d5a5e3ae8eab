/*
 * Runs batches of loading tasks one at a time from a coroutine that Init starts on gameContainer.
 * ExecuteLoadingTasks wraps the tasks in a LoadingStatus, starts their pre-loading tasks at once,
 * and queues the batch. Each frame the coroutine updates the active batch. When that batch is
 * done, it runs its post-loading tasks and clears it. Otherwise it starts the next queued batch,
 * or marks the loader idle when nothing is queued.
 */
using System.Collections;
using System.Collections.Generic;
using CalvoTra.UnityCommons.Util.Loading;
using CalvoTra.UnityCommons.Util;
using System.Linq;
using UnityEngine;

public class LoadingTaskUtil : ILoadingTaskUtil {

    private readonly List<LoadingStatus> loadingStatusQueue = new List<LoadingStatus>();
    private bool isLoadingLevel;
    private LoadingStatus activeLoadingStatus;
    private bool inProgress;

    public GameContainer gameContainer;

    public bool InProgress() {
        return inProgress;
    }

    public LoadingStatus ExecuteLoadingTasks(params ILoadingTask[] loadingTasks) {
        // A task implementing several interfaces lands in several groups. A LevelLoadingTask, for
        // example, both reports progress and runs as a post task.
        LoadingStatus loadingStatus = new LoadingStatus(loadingTasks.OfType<IPreLoadingTask>(), loadingTasks.OfType<IProgressLoadingTask>().ToArray(), loadingTasks.OfType<IPostLoadingTask>());
        inProgress = true;        
        // Pre-loading tasks start here, even when the batch waits behind earlier ones.
        loadingStatus.StartPreloadingTasks();
        lock (this) {
            loadingStatusQueue.Add(loadingStatus);
        }
        return loadingStatus;
    }

    public void Init() {
        gameContainer.StartCoroutine(LoadLevel());
    }


    private IEnumerator LoadLevel() {
        while (true) {
            if (activeLoadingStatus != null) {
                activeLoadingStatus.Update();
                if (activeLoadingStatus.IsDone) {
                    Debug.Log("launching Post Tasks");
                    LaunchPostTasks();
                    activeLoadingStatus = null;
                }
            } else if (loadingStatusQueue.Count > 0) {
                lock (this) {
                    activeLoadingStatus = loadingStatusQueue[0];
                    loadingStatusQueue.RemoveAt(0);
                    activeLoadingStatus.Init();
                }
            } else {
                // inProgress turns false only on a frame that finds nothing active and nothing
                // queued.
                inProgress = false;
            }


            // Waits one frame between iterations.
            yield return 0;
        }
    }

    private void LaunchPostTasks() {
        foreach (var postLoadingTask in activeLoadingStatus.PostLoadingTasks) {
            postLoadingTask.StartPostLoadingTask();
        }
    }
}
