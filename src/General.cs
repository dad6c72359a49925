using System.IO;

namespace Sputnik
{
    public static class General
    {
        /// <summary>
        /// A file path as the file system takes it: trimmed, with either slash as the separator.
        /// </summary>
        public static string FS(string path)
        {
            return path.Trim().Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
        }
    }

    public static class FileSystem
    {
        public static bool FileExists(string path) { return File.Exists(path); }
    }
}
