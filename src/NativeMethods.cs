using System;
using System.Runtime.InteropServices;

namespace Sputnik
{
    /// <summary>
    /// Win32 (user32) calls for keys, the caret and window positions.
    /// </summary>
    public static class NativeMethods
    {
        [DllImport("user32.dll")]
        public static extern short GetKeyState(int nVirtKey);

        [DllImport("user32.dll")]
        public static extern short GetAsyncKeyState(int vKey);

        [DllImport("user32.dll")]
        public static extern bool GetCaretPos(out WinFuncs.POINT lpPoint);

        [DllImport("user32.dll")]
        public static extern bool ClientToScreen(IntPtr hWnd, ref WinFuncs.POINT lpPoint);

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left, Top, Right, Bottom;
        }

        [DllImport("user32.dll", EntryPoint = "GetWindowRect")]
        private static extern bool GetWindowRectNative(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Shares (or stops sharing) this thread's input with the thread of the window.
        /// </summary>
        public static void AttachThreadInput(IntPtr hWnd, bool attach)
        {
            WinFuncs.AttachWnd(hWnd, attach);
        }

        /// <summary>
        /// The screen position of the origin that the coordinate mode names: the active window's
        /// top-left corner, the screen's (0, 0), or the active window's client area.
        /// </summary>
        public static bool GetWindowRect(WinFuncs.PixelCoordMode mode, out WinFuncs.POINT origin)
        {
            origin = new WinFuncs.POINT();
            if (mode == WinFuncs.PixelCoordMode.Screen)
                return true;
            IntPtr hWnd = GetForegroundWindow();
            if (mode == WinFuncs.PixelCoordMode.Client)
                return ClientToScreen(hWnd, ref origin);
            RECT rect;
            if (!GetWindowRectNative(hWnd, out rect))
                return false;
            origin.X = rect.Left;
            origin.Y = rect.Top;
            return true;
        }
    }
}
