using System.IO;

namespace Sputnik
{
    // Small helpers of the file functions (require, runshellwait, filename, filecopy,
    // filedecrypt, streamseek).

    public static class MyInterpreter
    {
        public static string GetString(SputnikValue sv) { return (string)sv; }
        public static int GetLong(SputnikValue sv) { return (int)sv; }
    }

    public static class StringLibrary
    {
        public static string TrimStr(string s) { return s.Trim(); }
    }

    public static class COREUtils
    {
        /// <summary>
        /// Copies a file over any file of that name; with bDecrypt the copy is then decrypted
        /// (File.Decrypt: NTFS file encryption, not supported elsewhere).
        /// </summary>
        public static void FileCopy(string from, string to, bool bDecrypt)
        {
            File.Copy(from, to, true);
            if (bDecrypt) File.Decrypt(to);
        }

        public static void Decrypt_File(string path) { File.Decrypt(path); }
    }

    /// <summary>
    /// The origin names that streamseek takes (named texts; each holds its own name).
    /// </summary>
    public static class GRYLLUSConstants
    {
        public const string BEGIN = "BEGIN";
        public const string CURRENT = "CURRENT";
        public const string END = "END";
    }
}
