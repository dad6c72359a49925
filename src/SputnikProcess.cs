using System;
using System.Diagnostics;

namespace Sputnik
{
    /// <summary>
    /// A program to start: shell or direct start, the file, its working folder and arguments, and
    /// whether Exec waits for it to end.
    /// </summary>
    public sealed class SputnikProcess
    {
        public bool bShell;
        public string sFile;
        public string sDir;
        public string sArgs;
        public int iID;
        public int iShow;
        public bool bWait;
        public int iFlags;

        public SputnikProcess(bool bShell, string sFile, string sDir, string sArgs, int iID, int iShow, bool bWait, int iFlags)
        {
            this.bShell = bShell;
            this.sFile = sFile;
            this.sDir = sDir;
            this.sArgs = sArgs;
            this.iID = iID;
            this.iShow = iShow;
            this.bWait = bWait;
            this.iFlags = iFlags;
        }

        public static SputnikProcess Execute(bool bShell, string sFile, string sDir, string sArgs, int iID, int iShow, bool bWait, int iFlags)
        {
            return new SputnikProcess(bShell, sFile, sDir, sArgs, iID, iShow, bWait, iFlags);
        }

        /// <summary>
        /// Starts the program; returns its exit code when waiting, else its process id. A program
        /// that cannot be started raises FILE_NOT_FOUND and returns 0.
        /// </summary>
        public long Exec(STACK mystack)
        {
            ProcessStartInfo info = new ProcessStartInfo(sFile, sArgs);
            info.UseShellExecute = bShell;
            if (sDir != "") info.WorkingDirectory = sDir;
            try
            {
                using (Process p = Process.Start(info))
                {
                    if (p == null) return 0;
                    if (!bWait) return p.Id;
                    p.WaitForExit();
                    return p.ExitCode;
                }
            }
            catch (Exception e)
            {
                mystack.ThrowException(STACKErrors.FILE_NOT_FOUND, sFile + ": " + e.Message);
                return 0;
            }
        }

        /// <summary>
        /// The access rights asked for when a process is opened (kernel32 OpenProcess).
        /// </summary>
        [Flags]
        public enum ProcessAccess : uint
        {
            Terminate = 0x0001,
            CreateThread = 0x0002,
            VMOperation = 0x0008,
            VMRead = 0x0010,
            VMWrite = 0x0020,
            DupHandle = 0x0040,
            SetInformation = 0x0200,
            QueryInformation = 0x0400,
            Synchronize = 0x00100000,
            AllAccess = 0x001F0FFF
        }
    }
}
