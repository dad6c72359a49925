using System;
using System.Collections.Generic;

namespace ProcessFuncs
{
    /// <summary>
    /// A running process found by name: its id.
    /// </summary>
    public sealed class ProcessItem
    {
        public IntPtr PID;
        public string Name;

        public ProcessItem(int pid, string name)
        {
            PID = (IntPtr)pid;
            Name = name;
        }
    }

    public static class Process
    {
        /// <summary>
        /// The running processes whose name is the given one (case-insensitive, ".exe" optional).
        /// </summary>
        public static List<ProcessItem> getProcesses(string name)
        {
            List<ProcessItem> list = new List<ProcessItem>();
            if (name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
                name = name.Substring(0, name.Length - 4);
            foreach (System.Diagnostics.Process p in System.Diagnostics.Process.GetProcesses())
            {
                try
                {
                    if (string.Equals(p.ProcessName, name, StringComparison.OrdinalIgnoreCase))
                        list.Add(new ProcessItem(p.Id, p.ProcessName));
                }
                catch
                {
                }
                p.Dispose();
            }
            return list;
        }
    }
}
