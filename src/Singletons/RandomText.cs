using System;

namespace Singletons
{
    internal static class RandomText
    {
        private static readonly Random rand = new Random();

        /// <summary>
        /// A text of the given length made of random letters and digits.
        /// </summary>
        public static string Execute(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            char[] text = new char[length];
            lock (rand)
                for (int i = 0; i < length; i++)
                    text[i] = chars[rand.Next(chars.Length)];
            return new string(text);
        }
    }
}
