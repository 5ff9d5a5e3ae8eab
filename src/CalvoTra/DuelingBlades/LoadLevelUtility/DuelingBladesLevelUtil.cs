/*
 * Level helpers: one checks whether a level is one of the seven battle scenes, and the other turns
 * an enum name into a spaced label for display.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using CalvoTra.UnityCommons.Util;
using CalvoTra.UnityCommons.Util.Loading;

namespace CalvoTra.DuelingBlades.LoadLevelUtility
{
	public class DuelingBladesLevelUtil
	{
		public static bool IsBattleScene(DuelingBladesLevel level)
		{
            return level == DuelingBladesLevel.BattleScene_1 ||
                level == DuelingBladesLevel.BattleScene_2 ||
                level == DuelingBladesLevel.BattleScene_3 ||
                level == DuelingBladesLevel.BattleScene_4 ||
                level == DuelingBladesLevel.BattleScene_5 ||
                level == DuelingBladesLevel.BattleScene_6 ||
                level == DuelingBladesLevel.BattleScene_7;
		}

        public static string GetDisplayName(String levelName)
        {
            levelName = levelName.Replace('_', ' ');
            // Puts a space before every capital letter; e.g. "BattleScene_1" becomes "BattleScene
            // 1", then " Battle Scene 1", keeping the leading space.
            levelName = Regex.Replace(levelName, "[A-Z]", " $0");
            return levelName;
        }
	}
}
