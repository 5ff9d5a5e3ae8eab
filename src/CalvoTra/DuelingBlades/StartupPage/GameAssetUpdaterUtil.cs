/*
 * Decides which asset bundles from the config must be downloaded by comparing them with the files
 * cached under the assetbundles folder. It returns bundles that have no cached file or whose
 * cached version differs, and it deletes the outdated files. It also builds bundle download URLs.
 * Cached file names are read as "<name>_<version>.<extension>".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.UnityCommons.Util;

namespace CalvoTra.DuelingBlades.StartupPage
{
    public class GameAssetUpdaterUtil
    {
        public static List<AssetBundleInfo> GetBundlesNeedingUpdates()
        {
            float startTime = Time.realtimeSinceStartup;
            List<AssetBundleInfo> infos = GameConfig.GetAssetBundleInfos();
            List<AssetBundleInfo> infosNeeded = new List<AssetBundleInfo>();

            DirectoryInfo bundlesDir = new DirectoryInfo(CacheUtil.GetCacheDataPath() + "/assetbundles/");

            // A missing folder means nothing is cached, so every configured bundle is treated as
            // needed.
            FileInfo[] allFiles = bundlesDir.Exists ? bundlesDir.GetFiles("*", SearchOption.AllDirectories) : new FileInfo[0];
            Dictionary<string, FileInfo> bundleNameToFileInfo = new Dictionary<string, FileInfo>();

            foreach (FileInfo fileInfo in allFiles)
            {
                string name = fileInfo.Name;
                // Strips everything from the last underscore onward, for example
                // "swords_7.assetbundle" becomes "swords". Every cached file name is expected to
                // contain an underscore.
                name = name.Substring(0, name.LastIndexOf('_'));

                // The search covers subfolders too, so files are matched by base name alone. When
                // two files share a name, the later one replaces the earlier entry.
                bundleNameToFileInfo[name] = fileInfo;
            }

            foreach (AssetBundleInfo abi in infos)
            {
                string name = abi.Name;
                FileInfo existingFile = bundleNameToFileInfo.ContainsKey(name) ? bundleNameToFileInfo[name] : null;

                if (existingFile == null)
                {
                    infosNeeded.Add(abi);
                }
                else if (BundleNeedsUpdate(existingFile.Name, abi))
                {
                    infosNeeded.Add(abi);
                    // The outdated file is deleted so that only the newly downloaded version
                    // remains.
                    existingFile.Delete();
                }
            }

            Debug.Log("Found needed bundle updates of: " + infosNeeded.Count + " out of " + infos.Count + " time: " + (Time.realtimeSinceStartup - startTime));

            return infosNeeded;
        }

        private static bool BundleNeedsUpdate(string fileName, AssetBundleInfo assetBundleInfo)
        {
            string[] nameParts = fileName.Split('_');
            // The version is the text after the last underscore, up to its first dot:
            // "swords_7.assetbundle" gives "7". int.Parse throws if that text is not a number.
            string fileVersion = nameParts[nameParts.Length - 1].Split('.')[0];
            int version = int.Parse(fileVersion);

            return version != assetBundleInfo.Version;
        }

        public static string GetAssetBundleURL(string name, int version)
        {
            // Worked example: name "animations/run" and version 3 give ASSET_BUNDLE_URL +
            // "animations/run_3.assetbundle".
            return GameConfig.GetStringParam("ASSET_BUNDLE_URL") + name + "_" + version + ".assetbundle";
        }
    }
}
