/*
 * Gives strict less-than and greater-than tests for doubles that return false when the two values
 * differ only by rounding.
 */
using System;

namespace ProjectCore.Controls
{
    /// <summary>
    /// Comparisons that treat values within a relative 1e-15 of each other as equal.
    /// </summary>
    internal static class DoubleUtil
    {
        private static bool AreClose(double value1, double value2)
        {
            if (value1 == value2)
                return true;
            // The +10 term keeps a tolerance near zero. For 0 and 1e-15, eps ≈ 2.2e-15, so they
            // count as close. For 1.0 and 1.000000000000001, eps ≈ 2.7e-15, so they are close too.
            double eps = (Math.Abs(value1) + Math.Abs(value2) + 10.0) * 2.2204460492503131e-16;
            double delta = value1 - value2;
            return -eps < delta && eps > delta;
        }

        public static bool LessThan(double value1, double value2)
        {
            return value1 < value2 && !AreClose(value1, value2);
        }

        public static bool GreaterThan(double value1, double value2)
        {
            return value1 > value2 && !AreClose(value1, value2);
        }
    }
}
