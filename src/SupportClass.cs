using System;
using System.Text;

namespace Sputnik
{
    /// <summary>
    /// Small helpers of the built-in functions.
    /// </summary>
    public static class SupportClass
    {
        private static readonly Random random = new Random();
        private const string randomChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        /// <summary>
        /// A string of the given length made of random letters and digits.
        /// </summary>
        public static string randomString(int length)
        {
            StringBuilder sb = new StringBuilder();
            lock (random)
            {
                for (int i = 0; i < length; i++)
                    sb.Append(randomChars[random.Next(randomChars.Length)]);
            }
            return sb.ToString();
        }
    }
}
