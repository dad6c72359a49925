using System.Diagnostics;

namespace Sputnik
{
    /// <summary>
    /// A process started by a script.
    /// </summary>
    public partial class SputnikProcess
    {
        public Process process;
        public int PID;

        /// <summary>
        /// Starts file with the arguments in workDir (empty: the current folder). shell starts it
        /// through the system shell (which also opens documents); windowStyle is the show-window
        /// number (0 hidden, 2 minimized, 3 maximized, any other normal); a non-zero errorMode lets
        /// the shell show its error dialog; wait waits for the process to end. PID stays 0 if the
        /// process does not start.
        /// </summary>
        public SputnikProcess(bool shell, string file, string workDir, string arguments, int windowStyle, int errorMode, bool wait, int reserved)
        {
            ProcessStartInfo info = new ProcessStartInfo(file, arguments);
            info.UseShellExecute = shell;
            info.WorkingDirectory = workDir;
            info.ErrorDialog = shell && errorMode != 0;
            info.WindowStyle = windowStyle == 0 ? ProcessWindowStyle.Hidden
                : windowStyle == 2 ? ProcessWindowStyle.Minimized
                : windowStyle == 3 ? ProcessWindowStyle.Maximized
                : ProcessWindowStyle.Normal;
            try
            {
                process = Process.Start(info);
                if (process != null)
                {
                    PID = process.Id;
                    if (wait)
                        process.WaitForExit();
                }
            }
            catch
            {
            }
        }
    }
}
