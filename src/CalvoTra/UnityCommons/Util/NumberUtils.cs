/*
 * Integer array helpers used together to build a random order: IntsArray makes 0 to count-1, and
 * Shuffle permutes it in place.
 */
using UnityEngine;

namespace CalvoTra.UnityCommons.Util
{
    public class NumberUtils
    {
        /// <summary>
        /// Swaps each index with a random index across the whole array and returns the same array
        /// instance. Random.Range with int arguments excludes the upper bound, so r stays in 0 to
        /// Length-1.
        /// </summary>
        public static int[] Shuffle(int[] numbers) {
            for (int t = 0; t < numbers.Length; t++) {
                int tmp = numbers[t];
                int r = Random.Range(0, numbers.Length);

                numbers[t] = numbers[r];
                numbers[r] = tmp;
            }
            return numbers;
        }

        /// <summary>
        /// For example, a count of 3 gives {0, 1, 2}.
        /// </summary>
        public static int[] IntsArray(int count) {
            int[] ints = new int[count];
            for (int i = 0; i < ints.Length; i++) {
                ints[i] = i;
            }

            return ints;
        }
    }
}
