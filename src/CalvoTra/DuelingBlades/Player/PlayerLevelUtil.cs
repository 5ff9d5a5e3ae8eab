/*
 * Answers skill-unlock questions from a fixed ascending table of levels: whether a level appears
 * in it, and which level sits at a given index.
 */
namespace CalvoTra.DuelingBlades.Player
{
    public class PlayerLevelUtil
    {
        private static readonly int[] NextUnlockLevel = new [] { 3, 7, 12, 18, 25, 35, 50 };

        public static bool IsSkillUnlockLevel(byte level)
        {
            var result = false;

            foreach (var nL in NextUnlockLevel)
            {
                if (nL != level) continue;
                result = true;
                break;
            }

            return result;
        }

        public static int GetNextUnlockLevel(byte skillUnlockLevel)
        {
            // The index must be 0 to 6: 2 gives 12, and 7 throws IndexOutOfRangeException.
            return NextUnlockLevel[skillUnlockLevel];
        }
    }
}
