using System;

namespace pelnovel
{
    /// <summary>
    /// Comparisons of doubles within a fixed tolerance.
    /// </summary>
    public static class Compare
    {
        private const double Tolerance = 0.001;

        public static bool EQ(double a, double b) { return Math.Abs(a - b) <= Tolerance; }
        public static bool NE(double a, double b) { return !EQ(a, b); }
        public static bool GT(double a, double b) { return a - b > Tolerance; }
        public static bool GE(double a, double b) { return !LT(a, b); }
        public static bool LT(double a, double b) { return b - a > Tolerance; }
        public static bool LE(double a, double b) { return !GT(a, b); }

        /// <summary>
        /// True when value lies between min and max, ends included.
        /// </summary>
        public static bool IN(double value, double min, double max) { return GE(value, min) && LE(value, max); }

        public static bool ZR(double a) { return EQ(a, 0); }
        public static bool NZ(double a) { return !ZR(a); }
    }
}
