/*
 * Returns the largest argument by scanning from the first one. A call with no values throws
 * IndexOutOfRangeException at values[0].
 */
namespace MovieApp.Common
{
    public static class MoreMath
    {
        public static int Max(params int[] values)
        {
            int max = values[0];
            foreach (int value in values)
            {
                if (value > max)
                {
                    max = value;
                }
            }
            return max;
        }
    }
}
