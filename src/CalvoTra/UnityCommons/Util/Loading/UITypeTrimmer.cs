/*
 * Removes every occurrence of "_" plus a UIType member name from a scene name, undoing the suffix
 * that LoadLevelUtil adds. For example, with a member named A, Menu_A becomes Menu.
 */
using System;

namespace CalvoTra.UnityCommons.Util.Loading
{
    public class UITypeTrimmer
    {
        public static string TrimUIType(string sceneName)
        {
            foreach (string str in Enum.GetNames(typeof(UIType)))
            {
                string removeType = "_" + str;
                sceneName = sceneName.Replace(removeType, string.Empty);
            }
            return sceneName;
        }
    }
}
