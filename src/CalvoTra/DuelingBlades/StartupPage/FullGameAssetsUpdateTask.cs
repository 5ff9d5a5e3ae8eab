/*
 * Downloads a full game patch that is split into a configured number of numbered zip pieces,
 * fetching them one after another and unpacking each into the cache data folder. Polling the
 * Progress getter drives the work: when a piece finishes, it hands OnCompletedDownload to
 * updateHandler.StartThreadedTask. That coroutine starts the next piece's download before it
 * unzips the current bytes, so downloading and extracting overlap. Reported progress is the number
 * of finished pieces plus the current piece's fraction, divided by the piece count. Failed
 * requests go through the base class retry logic, and zip entries that resolve outside the cache
 * folder are skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.UnityCommons.Util;
using Ionic.Zip;
using UnityEngine;


namespace CalvoTra.DuelingBlades.StartupPage
{
    public class FullGameAssetsUpdateTask : GenericAssetsUpdateTask
    {
        /// <summary>
        /// Holds the request for the piece now downloading. StartDownload disposes and replaces it,
        /// and StartPostLoadingTask disposes the last one.
        /// </summary>
        private WWW fullUpdateDownload;
        /// <summary>
        /// Guards extraction: Progress is polled again and again while a finished request stays
        /// done, and this status makes sure each piece is handed off only once.
        /// </summary>
        private PatchStatus patchStatus;

        /// <summary>
        /// Zero-based index of the current piece. It is the URL suffix, and Progress also counts it
        /// as the number of finished pieces.
        /// </summary>
        private int currentPatchFileIndex;
        private int patchFileCount;

        public FullGameAssetsUpdateTask(MobileGameUpdateHandler updateHandler) : base(updateHandler)
        {
            // Progress divides by this count and OnCompletedDownload compares the index against
            // it, so the configured value has to be at least one.
            patchFileCount = GameConfig.GetIntParam("FULL_PATCH_FILE_COUNT");
        }

        public override float Progress
        {
            get
            {
                float currentPieceProgress = 0;

                // Before the first StartDownload there is no request, so progress is just index /
                // count, which is 0.
                if (fullUpdateDownload != null)
                {
                    // Worked example with 4 pieces at index 1: a piece half downloaded gives (0.5
                    // + 1) / 4 = 0.375, and a finished piece waiting on extraction gives (0.99 +
                    // 1) / 4 ≈ 0.50.
                    if (fullUpdateDownload.isDone && fullUpdateDownload.progress == 1)
                    {
                        if (fullUpdateDownload.error == null)
                        {
                            Debug.Log("Patch file downloaded : " + patchStatus);
                            switch (patchStatus)
                            {
                                case PatchStatus.NOT_STARTED:
                                    // The status is set to STARTED before the hand-off, so later
                                    // polls of the still-done request don't queue the same
                                    // extraction again.
                                    patchStatus = PatchStatus.STARTED;
                                    updateHandler.StartThreadedTask(OnCompletedDownload);
                                    currentPieceProgress = 0.99f;
                                    break;
                                case PatchStatus.STARTED:
                                    currentPieceProgress = 0.99f;
                                    break;
                                case PatchStatus.COMPLETE:
                                    // COMPLETE is set only after the last piece is extracted, when
                                    // index = count - 1, so the result is (1 + count - 1) / count
                                    // = 1.
                                    currentPieceProgress = 1;
                                    break;
                            }
                        }
                        else
                        {
                            Debug.LogWarning("Error downloading log file: " + fullUpdateDownload.error);
                            // The flag is set here, and base.RetryDownload clears it again if
                            // retries remain; once the limit is reached it stays set and the
                            // handler gets the error.
                            errorOccured = true;

                            RetryDownload();
                        }
                    }
                    else
                    {
                        // The value is capped at 0.99 so that a piece reads as finished only
                        // through the status handling above.
                        currentPieceProgress = Mathf.Min(fullUpdateDownload.progress, 0.99f);
                    }

                }

                return (currentPieceProgress + currentPatchFileIndex) / patchFileCount;
            }
        }

        protected override void StartDownload()
        {
            // Worked example of the request: index 2 fetches FULL_PATCH_URL_PREFIX + "_2". The
            // status message shows the one-based piece number.
            SetCurrentPatchStatusMessage();

            if (fullUpdateDownload != null)
            {
                // Disposes the previous piece's request before a new one replaces it in the field.
                fullUpdateDownload.Dispose();
                fullUpdateDownload = null;
                GC.Collect();
            }

            fullUpdateDownload = new WWW(GameConfig.GetStringParam("FULL_PATCH_URL_PREFIX") + "_" + currentPatchFileIndex);
        }

        private enum PatchStatus { NOT_STARTED, STARTED, COMPLETE };

        private IEnumerator OnCompletedDownload()
        {
            // True when the current piece is the last one, for example index 2 with a count of 3.
            bool isAllDownloadsComplete = currentPatchFileIndex + 1 == patchFileCount;
            // The bytes are read before StartDownload below disposes and replaces
            // fullUpdateDownload.
            byte[] downloadedBytes = fullUpdateDownload.bytes;
            if (!isAllDownloadsComplete)
            {
                // The next piece starts before this one is unpacked. Resetting the status
                // afterwards lets the next piece's completion trigger its own extraction.
                currentPatchFileIndex++;
                StartDownload();
                patchStatus = PatchStatus.NOT_STARTED;
            }

            string unzipPath = CacheUtil.GetCacheDataPath();
            int count = 1;

            // The zip is read from the in-memory download, so no archive file is written to disk.
            using (ZipFile zipFile = ZipFile.Read(new MemoryStream(downloadedBytes)))
            {
                foreach (ZipEntry entryToExtract in zipFile)
                {
                    // Each entry name is appended directly to the cache path.
                    string filePath = unzipPath + entryToExtract.FileName;

                    // Entries such as "../x" that resolve outside the cache folder are logged and
                    // skipped, but they still count toward the progress message.
                    if (!IsInsideFolder(unzipPath, filePath))
                    {
                        Debug.LogWarning("Skipping patch entry outside of cache folder: " + entryToExtract.FileName);
                    }
                    else if (entryToExtract.IsDirectory)
                    {
                        if (!Directory.Exists(filePath))
                        {
                            Debug.Log("Creating directory: " + filePath);
                            Directory.CreateDirectory(unzipPath + entryToExtract.FileName);
                        }
                    }
                    else
                    {
                        Debug.Log("Creating file: " + filePath);
                        try
                        {
                            // FileMode.Create overwrites any existing file with the same name.
                            Stream extractedStream = new FileStream(filePath, FileMode.Create);

                            entryToExtract.Extract(extractedStream);
                            extractedStream.Close();
                        }
                        catch (Exception e)
                        {
                            Debug.LogError("Error extracting file " + filePath + " with exception" + e);
                            errorOccured = true;
                            updateHandler.OnError("Error patching client. Makes sure you have : " + REQUIRED_MEGABYTES_FOR_GAME + " Mb of free space. Please try again or email support@game-studio.example");
                            // Stops extracting this piece. The code after the loop still runs, and
                            // the next piece's download has already started.
                            break;
                        }
                    }
                    // count is incremented after the message is built, so the coroutine yields
                    // after odd-numbered entries: after entry 1 count becomes 2 and it yields,
                    // after entry 2 count becomes 3 and it doesn't.
                    updateHandler.SetStatusMessage("Patching files (" + count++ + "/" + zipFile.Count + ")");
                    if (count % 2 == 0)
                    {
                        yield return 0;
                    }
                }
            }

            if (isAllDownloadsComplete)
            {
                // we can free this memory safley as we are done
                downloadedBytes = null;
                GC.Collect();

                // After this, Progress reports 1.
                patchStatus = PatchStatus.COMPLETE;
                updateHandler.SetStatusMessage("Patch completed!");
            }
            else
            {
                downloadedBytes = null;
                GC.Collect();
                // Switches the status text back to the download message for the next piece, which
                // is already in flight.
                SetCurrentPatchStatusMessage();
            }
        }

        /// <summary>
        /// Resolves both paths to absolute form and checks with an ordinal prefix compare. A
        /// separator is appended to the base first, so a base of "cache" does not match
        /// "cacheX/file". An empty base means the current directory. Any exception while resolving
        /// counts as outside.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            try
            {
                string fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
                if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()) && !fullBase.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                {
                    fullBase += Path.DirectorySeparatorChar;
                }
                string fullPath = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? Path.Combine(".", path) : path);
                return fullPath.StartsWith(fullBase, StringComparison.Ordinal);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void SetCurrentPatchStatusMessage()
        {
            // Shown one-based, so index 0 of 3 reads "(1/3)".
            updateHandler.SetStatusMessage("Downloading Patch (" + (currentPatchFileIndex + 1) + "/" + patchFileCount + ")");
        }

        protected override void RetryDownload()
        {
            base.RetryDownload();
            
            // Resets the status only when the base class actually started a new request, so that
            // request's completion triggers extraction.
            if (!errorOccured)
            {
                patchStatus = PatchStatus.NOT_STARTED;
            }
        }

        public override void StartPostLoadingTask()
        {
            base.StartPostLoadingTask();
            // Disposes the final piece's request after the base class has reported the outcome.
            fullUpdateDownload.Dispose();
            fullUpdateDownload = null;
        }
    }
}
