using System;
using System.Runtime.InteropServices;

namespace Sputnik
{
    /// <summary>
    /// Win32 functions that readmem calls to read another process's memory.
    /// </summary>
    public static class NativeMethodsSputnik
    {
        [Flags]
        public enum ProcessAccess : uint
        {
            /// <summary>
            /// OpenProcess returns IntPtr.Zero when this access is refused. Because SetLastError is
            /// set, Marshal.GetLastWin32Error then gives the reason.
            /// </summary>
            AllAccess = 0x001F0FFF,
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr OpenProcess(ProcessAccess dwDesiredAccess, bool bInheritHandle, int dwProcessId);

        /// <summary>
        /// CharSet.Auto selects the Unicode FindWindowW on current Windows. A null class name
        /// matches windows of any class.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        /// <summary>
        /// Every handle that OpenProcess returns must be closed here once reading is done.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// dwSize must not exceed lpBuffer.Length. lpNumberOfBytesRead tells how many bytes
        /// actually arrived.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool ReadProcessMemory(IntPtr hProcess, IntPtr lpBaseAddress, byte[] lpBuffer, int dwSize, out int lpNumberOfBytesRead);
    }
}
