using System;
using System.IO;

namespace Sputnik
{
    /// <summary>
    /// Finds the program file that a script names.
    /// </summary>
    public static class sdbfile
    {
        /// <summary>
        /// The full path of the program: looked for in the start folder, as given, then in the
        /// folders of PATH (a bare name only); "" when it is found nowhere.
        /// </summary>
        public static string GetValidPath(string path, string startPath)
        {
            if (path == "")
                return "";
            if (startPath != "" && !Path.IsPathRooted(path) && File.Exists(Path.Combine(startPath, path)))
                return Path.GetFullPath(Path.Combine(startPath, path));
            if (File.Exists(path))
                return Path.GetFullPath(path);
            if (path.IndexOf('/') >= 0 || path.IndexOf('\\') >= 0)
                return "";
            foreach (string dir in (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator))
            {
                if (dir != "" && File.Exists(Path.Combine(dir, path)))
                    return Path.Combine(dir, path);
            }
            return "";
        }
    }

    /// <summary>
    /// Reads the command line given to RunWait: a program, or a program and its arguments.
    /// </summary>
    public static class CommandManager
    {
        /// <summary>
        /// The command line as given when the program it names is found, else "".
        /// </summary>
        public static string CheckForExternalCode(string command, string encoding)
        {
            return sdbfile.GetValidPath(SplitCommand(command)[0], "") == "" ? "" : command;
        }

        /// <summary>
        /// The program and the rest of the command line: an existing file as a whole, else the
        /// first word (or a first "quoted" part) and what follows it.
        /// </summary>
        public static string[] SplitCommand(string command)
        {
            command = command.Trim();
            if (File.Exists(command) || command == "")
                return new string[] { command, "" };
            int end = command[0] == '"' ? command.IndexOf('"', 1) : command.IndexOf(' ');
            if (end < 0)
                return new string[] { command.Trim('"'), "" };
            return new string[] { command.Substring(0, end).Trim('"'), command.Substring(end + 1).Trim() };
        }
    }
}
