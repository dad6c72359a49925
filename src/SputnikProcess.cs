using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;

namespace Sputnik
{
    /// <summary>
    /// A program to start: shell or direct start, the file, its working folder and arguments, and
    /// whether it is waited for; or, made by Call, a command line run with a text on its standard
    /// input whose output and error output are kept.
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

        public string sStdIn = "";
        public string sStdInEncoding = "";
        public bool bNoWindow;
        public string STDOUT = "";
        public string STERROR = "";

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

        /// <summary>
        /// The file, arguments, folder and shell use of the program to start.
        /// </summary>
        private ProcessStartInfo StartInfo()
        {
            ProcessStartInfo info = new ProcessStartInfo(sFile, sArgs);
            info.UseShellExecute = bShell;
            if (sDir != "") info.WorkingDirectory = sDir;
            return info;
        }

        /// <summary>
        /// Starts the program and returns its System.Diagnostics.Process without waiting; a program
        /// that cannot be started raises FILE_NOT_FOUND and gives null.
        /// </summary>
        public object create(STACK mystack)
        {
            ProcessStartInfo info = StartInfo();
            try
            {
                return Process.Start(info);
            }
            catch (Exception e)
            {
                mystack.ThrowException(STACKErrors.FILE_NOT_FOUND, sFile + ": " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// A command line (a program, or a program and its arguments) to run with sStdIn on its
        /// standard input, written in the named encoding ("" for the default).
        /// </summary>
        public static SputnikProcess Call(bool bShell, string sCommand, string sStdInEncoding, string sStdIn, int iCreateNoWindow, int iWindowStyle, bool bWait, int iVisible)
        {
            SputnikProcess SP = new SputnikProcess(bShell, sCommand, "", "", 0, iWindowStyle, bWait, iVisible);
            SP.sStdInEncoding = sStdInEncoding;
            SP.sStdIn = sStdIn;
            SP.bNoWindow = iCreateNoWindow > 0;
            return SP;
        }

        /// <summary>
        /// Runs a process made by Call to its end: fills STDOUT and STERROR and returns the exit
        /// code. A program that cannot be started raises FILE_NOT_FOUND and gives 0.
        /// </summary>
        public static int Call(SputnikProcess SP, STACK mystack)
        {
            string[] cmd = CommandManager.SplitCommand(SP.sFile);
            ProcessStartInfo info = new ProcessStartInfo(cmd[0], cmd[1]);
            info.UseShellExecute = false;
            info.CreateNoWindow = SP.bNoWindow;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            try
            {
                using (Process p = Process.Start(info))
                {
                    Task<string> output = p.StandardOutput.ReadToEndAsync();
                    Task<string> errors = p.StandardError.ReadToEndAsync();
                    Encoding encoding = SP.sStdInEncoding != "" ? Encoding.GetEncoding(SP.sStdInEncoding) : p.StandardInput.Encoding;
                    using (Stream input = p.StandardInput.BaseStream)
                    {
                        byte[] bytes = encoding.GetBytes(SP.sStdIn);
                        input.Write(bytes, 0, bytes.Length);
                    }
                    p.WaitForExit();
                    SP.STDOUT = output.Result;
                    SP.STERROR = errors.Result;
                    return p.ExitCode;
                }
            }
            catch (Exception e)
            {
                mystack.ThrowException(STACKErrors.FILE_NOT_FOUND, SP.sFile + ": " + e.Message);
                return 0;
            }
        }

        /// <summary>
        /// The running processes that the value names, as ProcessFuncs.finder finds them.
        /// </summary>
        public static List<ProcessFuncs.ProcessItem> CreateProcessItemList(SputnikValue sv) { return ProcessFuncs.finder(sv); }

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
            ProcessStartInfo info = StartInfo();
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

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr OpenProcess(ProcessAccess dwDesiredAccess, bool bInheritHandle, int dwProcessId);
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool SetPriorityClass(IntPtr hProcess, uint dwPriorityClass);
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hObject);
    }
}
