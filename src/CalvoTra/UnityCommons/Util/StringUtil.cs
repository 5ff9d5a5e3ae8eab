/*
 * String formatting helpers: keeping only the last lines of a message, capitalizing only the first
 * letter, and formatting a count of seconds as colon-separated fields chosen by TimeFormat flags.
 */
using System;
using Object = System.Object;

namespace CalvoTra.UnityCommons.Util
{
    /// <summary>
    /// The values are bit flags, so they combine with |, as in HOURS | MINUTES.
    /// </summary>
    [Flags]
    public enum TimeFormat
    {
        HOURS = 1,
        MINUTES = 2,
        SECONDS = 4
    }

    public class StringUtil
    {
        /// <summary>
        /// For example, "a\nb\nc" with 2 gives "b\nc". A message with at most numOfRows lines is
        /// returned unchanged.
        /// </summary>
        public static string LastNRows(string message, int numOfRows) {
            var rows = message.Split('\n');
            if (rows.Length > numOfRows) {
                var newRows = new string[numOfRows];
                var i = rows.Length - numOfRows;
                var k = 0;
                while (i < rows.Length) {
                    newRows[k] = rows[i];
                    i++;
                    k++;
                }
                message = string.Join("\n", newRows);
            }
            return message;
        }

        public static string FormatFirstUpperCaseOnly(String value) {
            var val = value.ToLower();
            // An empty string throws IndexOutOfRangeException at val[0]. "hELLO" becomes "Hello".
            return char.ToUpper(val[0]) + val.Substring(1);
        }

        /// <summary>
        /// Seconds are always appended, and hours are not wrapped. For example, 3725 with HOURS |
        /// MINUTES gives "01:02:05". With MINUTES only it gives "02:05", because minutes wrap at
        /// 60. With no flags it gives "05".
        /// </summary>
        public static string FormatTime(int time, TimeFormat timeFormat) {
            var returnStr = string.Empty;

            if ((timeFormat & TimeFormat.HOURS) == TimeFormat.HOURS) {
                var hours = time / 3600;
                returnStr += hours.ToString("00");
            }
            
            if ((timeFormat & TimeFormat.MINUTES) == TimeFormat.MINUTES) {
                checkAddCollon(ref returnStr);
                var minutes = (time / 60) % 60;
                returnStr += minutes.ToString("00");
            }

            var seconds = time % 60;
            checkAddCollon(ref returnStr);
            returnStr += seconds.ToString("00");

            return returnStr;
        }

        /// <summary>
        /// Adds a colon only after a field has already been written, so the output never starts
        /// with one.
        /// </summary>
        private static void checkAddCollon(ref string timeFormatStr) {
            if (timeFormatStr != string.Empty) {
                timeFormatStr += ":";
            }
        }
    }
}
