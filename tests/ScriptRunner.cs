using System;
using System.Diagnostics;
using System.IO;

namespace Interpreter.Tests
{
    /// <summary>
    /// Runs a script through the program's start (Interpreter.exe, under mono outside Windows)
    /// and returns what it printed.
    /// </summary>
    public static class ScriptRunner
    {
        public static string Program
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Interpreter.exe"); }
        }

        public static string Run(string script)
        {
            int exitCode;
            return Run(script, out exitCode);
        }

        public static string Run(string script, out int exitCode)
        {
            string file = Path.Combine(Path.GetTempPath(), "test-" + Guid.NewGuid().ToString("N") + ".sis");
            File.WriteAllText(file, script);
            try
            {
                return RunArgument(file, out exitCode);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// The report the program prints for a script error of the given name and detail.
        /// </summary>
        public static string Err(string code, string detail)
        {
            return "\nERROR #" + code + " ------------------\nAn exception was triggered\nDetail:\n" + detail
                + "\nMessage:\nERR_" + code + "\nERROR #" + code + " ------------------ END\n";
        }

        /// <summary>
        /// Starts the program with one argument as it is (a file name or a script text), or with
        /// none when it is null.
        /// </summary>
        public static string RunArgument(string argument, out int exitCode)
        {
            bool windows = Environment.OSVersion.Platform == PlatformID.Win32NT;
            ProcessStartInfo start = new ProcessStartInfo(windows ? Program : "mono");
            start.Arguments = (windows ? "" : "\"" + Program + "\" ") + (argument == null ? "" : "\"" + argument.Replace("\"", "\\\"") + "\"");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            start.WorkingDirectory = Path.GetTempPath();
            using (Process p = Process.Start(start))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.StandardError.ReadToEnd();
                if (!p.WaitForExit(120000))
                    p.Kill();
                exitCode = p.ExitCode;
                return output;
            }
        }
    }
}
