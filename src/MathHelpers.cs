using System;

namespace Sputnik
{
    // Small helpers that the math and conversion functions call.

    public static class Formatted
    {
        public static class label
        {
            /// <summary>
            /// The wrong-parameter-count text: the function's name and the count it takes.
            /// </summary>
            public static string FILL(string name, string count) { return name + ": " + count; }
        }
    }

    public static class RandomExtensions
    {
        /// <summary>
        /// A double between min (included) and max (excluded).
        /// </summary>
        public static double NextDouble(this Random rand, double min, double max) { return min + rand.NextDouble() * (max - min); }
    }

    public static class Utils
    {
        /// <summary>
        /// The value in uppercase hexadecimal, with at least as many digits as the format's number
        /// ("D8": 8).
        /// </summary>
        public static string myFasterToHex(ref long value, string format)
        {
            return value.ToString("X" + format.Substring(1));
        }
    }
}
