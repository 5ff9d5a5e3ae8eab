/*
 * Base class for the update tasks. Run starts the first download and keeps the screen awake.
 * StartPostLoadingTask restores the system sleep setting and reports success only when no error is
 * flagged. RetryDownload restarts the download until a retry limit is reached, then flags the
 * error and reports it. Subclasses supply Progress and StartDownload and share the retry counter
 * and error flag.
 */
using System;
using CalvoTra.UnityCommons.Util.Loading;
using UnityEngine;


namespace CalvoTra.DuelingBlades.StartupPage
{
    public abstract class GenericAssetsUpdateTask : ILoadingTask, IPostLoadingTask, IProgressLoadingTask
    {
        protected const string DISK_SPACE_ERROR = "Error saving Dueling Blades update to disk! Make sure you have ";
        protected const string UPDATING_COUNT_PRE_MESSAGE = "Downloading Update: ({0}/{1})";
        protected const string ERROR_ATTEMPT_PRE_MESSAGE = "[ERROR OCCURED: Attempt #{0}]";
        protected const int MAX_ERROR_COUNT = 3;
        /// <summary>
        /// Used in the disk-space error text when extraction fails.
        /// </summary>
        protected const int REQUIRED_MEGABYTES_FOR_GAME = 75;

        protected int retryDownloadCount = 0;
        protected bool errorOccured = false;

        protected readonly MobileGameUpdateHandler updateHandler;
        
        public abstract float Progress { get; }
        protected abstract void StartDownload();

        protected GenericAssetsUpdateTask(MobileGameUpdateHandler updateHandler)
        {
            this.updateHandler = updateHandler;
        }
        public virtual void Run()
        {
            StartDownload();
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        public virtual void StartPostLoadingTask()
        {
            if (!errorOccured)
            {
                updateHandler.OnSuccessfulUpdate();
            }
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }

        protected virtual void RetryDownload()
        {
            // With MAX_ERROR_COUNT = 3, the first and second failures restart the download and the
            // third gives up, so there are at most three attempts.
            if (++retryDownloadCount < MAX_ERROR_COUNT)
            {
                Debug.Log("Retrying download - " + retryDownloadCount);
                // Clearing the flag lets a task that succeeds on retry still report a successful
                // update.
                errorOccured = false;
                StartDownload();
            }
            else
            {
                errorOccured = true;
                updateHandler.OnError("An error occured while updating, please check your internet connection and try again");
            }
        }
    }
}
