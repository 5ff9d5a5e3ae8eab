/*
 * Turns a scene name into its DuelingBladesLevel value by passing it through
 * UITypeTrimmer.TrimUIType and then parsing it case-insensitively; Enum.Parse throws on a name
 * with no match.
 */
using System;
using CalvoTra.UnityCommons.Util;
using CalvoTra.UnityCommons.Util.Loading;
namespace CalvoTra.DuelingBlades.LoadLevelUtility
{
    public class DuelingBladesLevelParser
    {
        public static DuelingBladesLevel Parse(String name)
        {
            name = UITypeTrimmer.TrimUIType(name);
            return (DuelingBladesLevel) Enum.Parse(typeof(DuelingBladesLevel), name, true);
        }
    }
}
