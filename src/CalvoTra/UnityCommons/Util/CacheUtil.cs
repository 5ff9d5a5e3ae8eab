/*
 * Builds cache folder paths from the application paths Unity reports, each ending in a slash.
 */
using System;
using UnityEngine;

namespace CalvoTra.UnityCommons.Util {
    public class CacheUtil {
        public static String GetCacheDataPath() {
			return Application.persistentDataPath + "/";
        }

		private static string GetiIPhoneCachesPath ()
		{
			// Trace: dataPath "/a/b/App/Data" loses its last five characters to give "/a/b/App",
			// then is cut at the last '/' to give "/a/b", so the result is "/a/b/Library/".
			string iPhoneDocPath = Application.dataPath.Substring(0, Application.dataPath.Length - 5);

			iPhoneDocPath = iPhoneDocPath.Substring(0, iPhoneDocPath.LastIndexOf('/'));

			return iPhoneDocPath + "/Library/";
		}
	}
}
