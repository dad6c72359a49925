using System;
using System.Runtime.InteropServices;
using Sputnik;

namespace SputnikWindowAPI
{
    /// <summary>
    /// The user32/kernel32 calls that the window functions make on a found window.
    /// </summary>
    public static class WinAPI
    {
        /// <summary>
        /// WM_CLOSE only asks the window to close. The application may prompt the user or refuse.
        /// </summary>
        public const uint WM_CLOSE = 0x0010;

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessageTimeout(IntPtr hWnd, uint Msg, UIntPtr wParam, IntPtr lParam, WinFuncs.SendMessageTimeoutFlags fuFlags, uint uTimeout, out int lpdwResult);
        [DllImport("user32.dll")]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);
        [DllImport("kernel32.dll")]
        public static extern bool TerminateProcess(IntPtr hProcess, UIntPtr uExitCode);
        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();
        [DllImport("user32.dll")]
        public static extern bool IsIconic(IntPtr hWnd);
        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, WinFuncs.WindowShowStyle nCmdShow);
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
    }
}
