using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Sputnik
{
    /// <summary>
    /// Window, mouse and screen access through the Win32 API (user32), with the settings that the
    /// window functions share.
    /// </summary>
    public static partial class WinFuncs
    {
        /// <summary>
        /// Window states beyond ShowWindow's commands: enable and disable a window.
        /// </summary>
        public const int SW_ENABLE = 64;
        public const int SW_DISABLE = 65;

        /// <summary>
        /// A window found by a search: its handle, title and class name.
        /// </summary>
        public sealed class WindowItem
        {
            public IntPtr HWND;
            public string Title;
            public string ClassName;
        }

        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);
        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);
        [DllImport("user32.dll")]
        private static extern bool AttachThreadInput(uint idAttach, uint idAttachTo, bool fAttach);
        [DllImport("kernel32.dll")]
        private static extern uint GetCurrentThreadId();
        [DllImport("user32.dll")]
        public static extern IntPtr GetFocus();

        /// <summary>
        /// The top-level windows whose title contains the given title (a title "[HANDLE:n]"
        /// selects the window with that handle) and, when given, whose class name contains text.
        /// </summary>
        public static List<WindowItem> getHWNDS(string title, string text, string mode)
        {
            List<WindowItem> found = new List<WindowItem>();
            EnumWindows(delegate (IntPtr hWnd, IntPtr lParam)
            {
                WindowItem item = new WindowItem();
                item.HWND = hWnd;
                StringBuilder sb = new StringBuilder(512);
                GetWindowText(hWnd, sb, sb.Capacity);
                item.Title = sb.ToString();
                sb.Length = 0;
                GetClassName(hWnd, sb, sb.Capacity);
                item.ClassName = sb.ToString();
                bool byHandle = title.Contains(hWnd.ToString());
                if ((byHandle || item.Title.Contains(title)) && (text == "" || item.ClassName.Contains(text)))
                    found.Add(item);
                return true;
            }, IntPtr.Zero);
            return found;
        }

        /// <summary>
        /// Shares (or stops sharing) input with the thread of the window, so its focus can be read.
        /// </summary>
        public static void AttachWnd(IntPtr hWnd, bool attach)
        {
            uint pid;
            AttachThreadInput(GetCurrentThreadId(), GetWindowThreadProcessId(hWnd, out pid), attach);
        }

        /// <summary>
        /// A control of a window as text: its class name and handle, or "" for none.
        /// </summary>
        public static string getStringFromhWND(IntPtr hWnd, IntPtr control)
        {
            if (control == IntPtr.Zero)
                return "";
            StringBuilder sb = new StringBuilder(256);
            GetClassName(control, sb, sb.Capacity);
            return sb.ToString() + control.ToString();
        }

            // Settings that Opt changes and the window, mouse and pixel functions read.
        /// <summary>
        /// The origin that script coordinates are taken from: the screen, the active window or
        /// the active window's client area.
        /// </summary>
        public enum PixelCoordMode { Screen, Window, Client }
        /// <summary>
        /// Milliseconds between two looks of a window wait, and the pause after a window is closed.
        /// </summary>
        public static int WinWaitDelay = 250;
        public static PixelCoordMode CoordMouseMode;
        public static PixelCoordMode CoordPixelMode;
        public static bool ColourModeBGR;
        public static PixelCoordMode CoordCaretMode = PixelCoordMode.Window;
        /// <summary>
        /// How a searched text matches a title, a window text or a process name (Opt values 0 to 4).
        /// </summary>
        public enum TitleMatchMode { Exact, Start, Contains, End, Regex }
        public static TitleMatchMode WinTitleMatchMode;
        public static TitleMatchMode WinTextMatchMode;
        public static bool WinDetectNoTitle;
        public static bool WinDetectHiddenText;
        public static bool WinSearchChildren;
    }
}
