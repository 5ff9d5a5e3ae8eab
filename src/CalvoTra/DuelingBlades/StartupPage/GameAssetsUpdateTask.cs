using CalvoTra.DuelingBlades.Config;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using CalvoTra.UnityCommons.Util.Loading;
using CalvoTra.UnityCommons.Util;
using System;
using Ionic.Zip;

namespace CalvoTra.DuelingBlades.StartupPage
{
    /// <summary>
    /// Downloads each outdated asset bundle in order and writes it to the cache.
    /// </summary>
    public class GameAssetsUpdateTask : GenericAssetsUpdateTask
    {
        private readonly List<AssetBundleInfo> bundlesNeedingUpdates;

        private int currentDownloadIndex;
        private WWW currentBundleDownload;
        private bool updateComplete;

        public GameAssetsUpdateTask(List<AssetBundleInfo> bundlesNeedingUpdates, MobileGameUpdateHandler updateHandler) : base(updateHandler)
        {
            this.bundlesNeedingUpdates = bundlesNeedingUpdates;
        }


        public override float Progress
        {
            // Polling Progress advances to the next bundle, so downloads only proceed while
            // something reads this property.
            get
            {
                if (updateComplete)
                {
					return 1;
				}
				else if (currentBundleDownload.isDone && currentBundleDownload.error == null && currentBundleDownload.progress == 1)
				{
                    float currentTaskProgress = .99f;
                    OnCompletedDownload();

				    Debug.Log("Progress Check " + currentDownloadIndex + " vs " + bundlesNeedingUpdates.Count);
                    if (++currentDownloadIndex < bundlesNeedingUpdates.Count)
                    {
    					StartDownload();
    				}
                    else
                    {
    					updateComplete = true;
    				}
                    // After the last bundle the next read returns 1 through updateComplete.
                    return currentTaskProgress;
				}
				else if (currentBundleDownload.error != null)
				{
					RetryDownload();
					// RetryDownload may already have replaced the download, so this reads the
					// progress of the new one.
					return currentBundleDownload.progress;
				}
                return  Math.Min(currentBundleDownload.progress, .99f);
            }
        }

        protected override void StartDownload()
        {
            updateHandler.SetStatusMessage(GetUpdateMessage());
            AssetBundleInfo assetBundleInfoNeeded = bundlesNeedingUpdates[currentDownloadIndex];
            string bundleURL = GameAssetUpdaterUtil.GetAssetBundleURL(GetDownloadName(assetBundleInfoNeeded.Name), assetBundleInfoNeeded.Version); 
            Debug.Log("Starting download: " + assetBundleInfoNeeded.Name + " FROM: " + bundleURL);
            currentBundleDownload = new WWW(bundleURL);
        }

        private string GetDownloadName(string name)
        {
            // Names containing "animation" live under an animations/ subfolder both on the server
            // and in the cache.
            if (name.Contains("animation"))
            {
                name = "animations/" + name;
            }
            return name;
        }

        private string GetUpdateMessage()
        {
            string message = string.Empty;
            if (retryDownloadCount > 0)
            {
                message = string.Format(ERROR_ATTEMPT_PRE_MESSAGE, retryDownloadCount + 1);
            }

            return message + string.Format(UPDATING_COUNT_PRE_MESSAGE, currentDownloadIndex + 1, bundlesNeedingUpdates.Count);
        }

        private void OnCompletedDownload()
        {
            string cachePath = CacheUtil.GetCacheDataPath() + "assetbundles/";
            AssetBundleInfo info = bundlesNeedingUpdates[currentDownloadIndex];
            if (info.Name.Contains("animation"))
            {
                cachePath += "animations/";
            }
            if(!Directory.Exists(cachePath))
            {
                Directory.CreateDirectory(cachePath);
            }
            cachePath = cachePath + info.Name + "_" + info.Version + ".assetbundle";
            // Written as name_version.assetbundle, the format that GetBundlesNeedingUpdates
            // parses.
            FileStream fs = new FileStream(cachePath, FileMode.Create);
            fs.Write(currentBundleDownload.bytes, 0, currentBundleDownload.bytes.Length);
            fs.Close();
            Debug.Log("Successfully saved file: " + cachePath);
            // Loading the bundle only to unload it with all of its objects releases the memory the
            // download holds.
            currentBundleDownload.assetBundle.Unload(true);
        }
    }
}
