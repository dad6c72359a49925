using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace Sputnik
{
    /// <summary>
    /// Finds the running processes a script names: by process id (a number), by name (text,
    /// matched as ProcessNameMatchMode says) or by the process object that "process" returned.
    /// </summary>
    public static class ProcessFuncs
    {
        /// <summary>
        /// A running process: its name and id.
        /// </summary>
        public sealed class ProcessItem
        {
            public string Name;
            public IntPtr PID;

            public ProcessItem(string Name, int PID)
            {
                this.Name = Name;
                this.PID = new IntPtr(PID);
            }
        }

        /// <summary>
        /// How a name matches a process name (Opt "processnamematchmode"); case is ignored.
        /// </summary>
        public static WinFuncs.TitleMatchMode ProcessNameMatchMode = WinFuncs.TitleMatchMode.Exact;

        /// <summary>
        /// The running processes the value names: a number is a process id, other values are a
        /// process name.
        /// </summary>
        public static List<ProcessItem> finder(SputnikValue sv)
        {
            List<ProcessItem> found = new List<ProcessItem>();
            if (sv.IsNumericONLY())
            {
                try
                {
                    using (Process p = Process.GetProcessById((int)sv))
                    {
                        if (!p.HasExited)
                            found.Add(new ProcessItem(p.ProcessName, p.Id));
                    }
                }
                catch (ArgumentException) { }
                catch (InvalidOperationException) { }
                return found;
            }
            string name = (string)sv;
            foreach (ProcessItem item in EnumProcesses(null))
            {
                if (NameMatches(item.Name, name))
                    found.Add(item);
            }
            return found;
        }

        /// <summary>
        /// Every running process, or with a value only those that finder finds for it.
        /// </summary>
        public static List<ProcessItem> EnumProcesses(SputnikValue filter)
        {
            if (filter != null)
                return finder(filter);
            List<ProcessItem> all = new List<ProcessItem>();
            foreach (Process p in Process.GetProcesses())
            {
                try
                {
                    all.Add(new ProcessItem(p.ProcessName, p.Id));
                }
                catch (InvalidOperationException) { }
                finally
                {
                    p.Dispose();
                }
            }
            return all;
        }

        /// <summary>
        /// The processes still running behind a process object that "process" returned; any other
        /// value is looked up as finder does.
        /// </summary>
        public static List<ProcessItem> GetProcessesByHandle(SputnikValue sv)
        {
            if (sv.TYPE() == SVType.OBJECT && sv.GetObject().oVal is Process)
            {
                List<ProcessItem> found = new List<ProcessItem>();
                Process p = (Process)sv.GetObject().oVal;
                try
                {
                    if (!p.HasExited)
                        found.Add(new ProcessItem(p.ProcessName, p.Id));
                }
                catch (InvalidOperationException) { }
                return found;
            }
            return finder(sv);
        }

        private static bool NameMatches(string processName, string name)
        {
            switch (ProcessNameMatchMode)
            {
                case WinFuncs.TitleMatchMode.Start:
                    return processName.StartsWith(name, StringComparison.OrdinalIgnoreCase);
                case WinFuncs.TitleMatchMode.Contains:
                    return processName.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0;
                case WinFuncs.TitleMatchMode.End:
                    return processName.EndsWith(name, StringComparison.OrdinalIgnoreCase);
                case WinFuncs.TitleMatchMode.Regex:
                    return Regex.IsMatch(processName, name, RegexOptions.IgnoreCase);
                default:
                    return string.Equals(processName, name, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
