namespace Sputnik
{
    /// <summary>
    /// String helpers of the built-in functions.
    /// </summary>
    public static class HelperString
    {
        /// <summary>
        /// Each byte becomes the character of the same code (0-255); string2bytes reverses it.
        /// </summary>
        public static string bytes2string(byte[] bytes)
        {
            char[] chars = new char[bytes.Length];
            for (int i = 0; i < bytes.Length; i++) chars[i] = (char)bytes[i];
            return new string(chars);
        }

        /// <summary>
        /// Each character becomes one byte holding the low 8 bits of its code.
        /// </summary>
        public static byte[] string2bytes(string s)
        {
            byte[] bytes = new byte[s.Length];
            for (int i = 0; i < s.Length; i++) bytes[i] = (byte)s[i];
            return bytes;
        }
    }
}
