/*
 * Wraps an asynchronous scene load as a loading task. Run starts the load, and Progress polls the
 * async operation. Once the load is done, Progress unloads unused assets one time and reports
 * exactly 1, which is the value LoadingStatus needs before it moves on. StartPostLoadingTask drops
 * the operation and resets the cleanup flag.
 */
using UnityEngine;

namespace CalvoTra.UnityCommons.Util.Loading
{
    public class LevelLoadingTask: ILoadingTask, IProgressLoadingTask, IPostLoadingTask {

        private readonly string levelName;

        public LevelLoadingTask(string levelName) {
            this.levelName = levelName;
        }

        public void Run() {
            levelStatus = Application.LoadLevelAsync(levelName);
        }

        /// <summary>
        /// Read this only after Run; until then levelStatus is null and the read throws.
        /// </summary>
        public float Progress
        {
            get
            {
                if (levelStatus.isDone)
                {
                    // The flag keeps Resources.UnloadUnusedAssets to one call per load, even
                    // though Progress is polled every frame.
                    if (!cleanedUpAfterLoad)
                    {
                        Resources.UnloadUnusedAssets();
                        cleanedUpAfterLoad = true;
                    }
                    return 1;
                } else
                {
                    return levelStatus.progress;
                }
            }
        }

        /// <summary>
        /// After this reset, Progress throws until Run is called again.
        /// </summary>
        public void StartPostLoadingTask() {
            levelStatus = null;
            cleanedUpAfterLoad = false;
        }

        private AsyncOperation levelStatus = null;
        private bool cleanedUpAfterLoad = false;
    }
}
