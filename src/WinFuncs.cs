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
            public IntPtr parentHWND;
            public string szTitle { get { return Title; } }

            /// <summary>
            /// The state bits that WinGetState reports, in the order it tests them.
            /// </summary>
            public enum GetWinFuncsLic
            {
                L_FOUND = 1,
                L_VISIBLE = 2,
                L_ENABLED = 4,
                L_ACTIVE = 8,
                L_MINIMIZED = 16,
                L_MAXIMIZED = 32
            }

            [DllImport("user32.dll")]
            public static extern bool IsWindowVisible(IntPtr hWnd);
            [DllImport("user32.dll")]
            public static extern bool IsWindowEnabled(IntPtr hWnd);
            [DllImport("user32.dll")]
            public static extern IntPtr GetActiveWindow();
            [DllImport("user32.dll")]
            public static extern bool IsIconic(IntPtr hWnd);
            [DllImport("user32.dll")]
            public static extern bool IsZoomed(IntPtr hWnd);

            public static List<WindowItem> GetAllWindowsFromProcessInvocation(string title, string text) { return getHWNDS(title, text, ""); }
        }

        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);
        [DllImport("user32.dll")]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);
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
                WindowItem item = ItemOf(hWnd);
                bool byHandle = title.Contains(hWnd.ToString());
                if ((byHandle || item.Title.Contains(title)) && (text == "" || item.ClassName.Contains(text)))
                    found.Add(item);
                return true;
            }, IntPtr.Zero);
            return found;
        }

        /// <summary>
        /// A window with its handle, title and class name.
        /// </summary>
        private static WindowItem ItemOf(IntPtr hWnd)
        {
            WindowItem item = new WindowItem();
            item.HWND = hWnd;
            StringBuilder sb = new StringBuilder(512);
            GetWindowText(hWnd, sb, sb.Capacity);
            item.Title = sb.ToString();
            sb.Length = 0;
            GetClassName(hWnd, sb, sb.Capacity);
            item.ClassName = sb.ToString();
            return item;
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
        public static readonly object mouseLock = new object();

        public struct POINT { public int X; public int Y; }
        public struct RECT { public int Left; public int Top; public int Right; public int Bottom; }

        [StructLayout(LayoutKind.Sequential)]
        public struct RGBQUAD { public byte rgbBlue; public byte rgbGreen; public byte rgbRed; public byte rgbReserved; }

        [StructLayout(LayoutKind.Sequential)]
        public struct BITMAPINFOHEADER
        {
            public uint biSize;
            public int biWidth;
            public int biHeight;
            public ushort biPlanes;
            public ushort biBitCount;
            public uint biCompression;
            public uint biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public uint biClrUsed;
            public uint biClrImportant;

            public void Init() { biSize = (uint)Marshal.SizeOf(typeof(BITMAPINFOHEADER)); }
            public void FillDefaults() { Init(); }
        }

        public enum BMPConsts : uint { BI_RGB = 0 }
        public enum BI_COMPRESS : uint { BI_RGB = 0 }
        public enum DIBColors : uint { DIB_RGB_COLORS = 0 }
        public enum DIB_Color_Mode : uint { DIB_RGB_COLORS = 0 }

        [Flags]
        public enum TernaryRasterOperations : uint { SRCCOPY = 0x00CC0020, CAPTUREBLT = 0x40000000 }

        [Flags]
        public enum SendMessageTimeoutFlags : uint { SMTO_NORMAL = 0, SMTO_BLOCK = 1, SMTO_ABORTIFHUNG = 2 }

        public enum WindowShowStyle
        {
            Hide = 0, ShowNormal = 1, ShowMinimized = 2, ShowMaximized = 3, ShowNoActivate = 4, Show = 5,
            Minimize = 6, ShowMinNoActivate = 7, ShowNA = 8, Restore = 9, ShowDefault = 10, ForceMinimize = 11
        }

        /// <summary>
        /// What a search of child windows collects (WinGetClassList: every child).
        /// </summary>
        public sealed class SearchData
        {
            public string szTitle;
            public string szText;
            public bool bFindAll;
        }

        [DllImport("user32.dll")]
        public static extern bool GetCursorPos(out POINT lpPoint);
        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(IntPtr hWnd);
        [DllImport("user32.dll")]
        public static extern bool ReleaseDC(IntPtr hWnd, IntPtr hDC);
        [DllImport("gdi32.dll")]
        public static extern uint GetPixel(IntPtr hdc, int nXPos, int nYPos);

        /// <summary>
        /// Swaps the red and blue bytes of a colour.
        /// </summary>
        public static void RBGSwap(ref int colour)
        {
            colour = (colour & unchecked((int)0xFF00FF00)) | ((colour & 0xFF) << 16) | ((colour >> 16) & 0xFF);
        }
        [DllImport("user32.dll")]
        public static extern bool SetCursorPos(int X, int Y);
        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);
        [DllImport("user32.dll")]
        public static extern bool ScreenToClient(IntPtr hWnd, ref POINT lpPoint);
        [DllImport("user32.dll")]
        public static extern bool ClientToScreen(IntPtr hWnd, ref POINT lpPoint);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);
        [DllImport("user32.dll")]
        public static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);
        [DllImport("user32.dll")]
        public static extern bool EnableWindow(IntPtr hWnd, bool bEnable);
        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool SetWindowText(IntPtr hWnd, string lpString);
        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();
        [DllImport("user32.dll")]
        public static extern IntPtr GetDesktopWindow();
        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowDC(IntPtr hWnd);
        [DllImport("user32.dll")]
        public static extern int GetDlgCtrlID(IntPtr hWnd);
        private delegate bool EnumChildProc(IntPtr hWnd, IntPtr lParam);
        [DllImport("user32.dll")]
        private static extern bool EnumChildWindows(IntPtr hWndParent, EnumChildProc lpEnumFunc, IntPtr lParam);
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);
        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);
        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(IntPtr hdc, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, TernaryRasterOperations dwRop);
        [DllImport("gdi32.dll")]
        public static extern int GetDIBits(IntPtr hdc, IntPtr hbmp, uint uStartScan, uint cScanLines, [Out] RGBQUAD[] lpvBits, ref BITMAPINFOHEADER lpbi, uint uUsage);
        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hdc);
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// The user32 and gdi32 calls of a screen capture, by library.
        /// </summary>
        public static class User32
        {
            public static IntPtr GetDesktopWindow() { return WinFuncs.GetDesktopWindow(); }
            [DllImport("user32.dll")]
            public static extern IntPtr GetDC(IntPtr hWnd);
            public static bool ReleaseDC(IntPtr hWnd, IntPtr hDC) { return WinFuncs.ReleaseDC(hWnd, hDC); }
        }

        public static class Gdi32
        {
            public static IntPtr CreateCompatibleDC(IntPtr hdc) { return WinFuncs.CreateCompatibleDC(hdc); }
            public static IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight) { return WinFuncs.CreateCompatibleBitmap(hdc, nWidth, nHeight); }
            public static IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj) { return WinFuncs.SelectObject(hdc, hgdiobj); }
            public static bool BitBlt(IntPtr hdc, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, TernaryRasterOperations dwRop) { return WinFuncs.BitBlt(hdc, nXDest, nYDest, nWidth, nHeight, hdcSrc, nXSrc, nYSrc, dwRop); }
            public static int GetDIBits(IntPtr hdc, IntPtr hbmp, uint uStartScan, uint cScanLines, RGBQUAD[] lpvBits, ref BITMAPINFOHEADER lpbi, uint uUsage) { return WinFuncs.GetDIBits(hdc, hbmp, uStartScan, cScanLines, lpvBits, ref lpbi, uUsage); }
            public static bool DeleteDC(IntPtr hdc) { return WinFuncs.DeleteDC(hdc); }
            public static bool DeleteObject(IntPtr hObject) { return WinFuncs.DeleteObject(hObject); }
        }

        /// <summary>
        /// A window handle given to a script function as a number.
        /// </summary>
        public static class DLG
        {
            public static void cfDLLCall_getHandle(out IntPtr hWnd, long value) { hWnd = new IntPtr(value); }
        }

        /// <summary>
        /// The screen position of the origin of a coordinate mode: the screen's corner, the active
        /// window's corner or the corner of its client area.
        /// </summary>
        public static void GetCoordMode(PixelCoordMode mode, out POINT origin)
        {
            origin = new POINT();
            if (mode == PixelCoordMode.Window)
            {
                RECT r;
                if (GetWindowRect(GetForegroundWindow(), out r)) { origin.X = r.Left; origin.Y = r.Top; }
            }
            else if (mode == PixelCoordMode.Client)
                ClientToScreen(GetForegroundWindow(), ref origin);
        }

        public sealed class CoordOrigin
        {
            public void GetRealScreenPosition(PixelCoordMode mode, out POINT origin) { GetCoordMode(mode, out origin); }
        }

        public static CoordOrigin CoordPixel() { return new CoordOrigin(); }

        public static class MouseAndCursor
        {
            public static void GetCoordPixelMode(PixelCoordMode mode, out POINT origin) { GetCoordMode(mode, out origin); }
        }

        /// <summary>
        /// Puts the cursor at a point given in the mouse coordinate mode. The speed or direction
        /// argument is passed on by the callers; the move itself is immediate.
        /// </summary>
        public static void moveCursor(int x, int y, int speed)
        {
            POINT o;
            GetCoordMode(CoordMouseMode, out o);
            SetCursorPos(x + o.X, y + o.Y);
        }

        public static void QuickMove(int x, int y, int speed) { moveCursor(x, y, speed); }

        // Window searches under the names the functions use: title, and text or class.
        public static List<WindowItem> findWindow(string title, string text) { return getHWNDS(title, text, ""); }
        public static List<WindowItem> GetWindow(string title, string text) { return getHWNDS(title, text, ""); }
        public static List<WindowItem> GetWindowHandle(string title, string text) { return getHWNDS(title, text, ""); }
        public static List<WindowItem> WinSearch(string title, string text) { return getHWNDS(title, text, ""); }
        public static List<WindowItem> WinGetEnumeration(string title, string text) { return getHWNDS(title, text, ""); }
        public static List<WindowItem> EnumWindows(string title, string text) { return getHWNDS(title, text, ""); }

        /// <summary>
        /// The controls of the first window found by title and text whose class name with its
        /// instance number ("Button1"), text or control id is the given control ("" for all).
        /// </summary>
        public static List<WindowItem> GetWindow(string title, string text, string control)
        {
            List<WindowItem> found = new List<WindowItem>();
            List<WindowItem> windows = getHWNDS(title, text, "");
            if (windows.Count == 0)
                return found;
            IntPtr parent = windows[0].HWND;
            Dictionary<string, int> instances = new Dictionary<string, int>();
            EnumChildWindows(parent, delegate (IntPtr hWnd, IntPtr lParam)
            {
                WindowItem item = ItemOf(hWnd);
                item.parentHWND = parent;
                int n;
                instances.TryGetValue(item.ClassName, out n);
                instances[item.ClassName] = ++n;
                if (control == "" || control == item.ClassName + n || control == item.Title || control == GetDlgCtrlID(hWnd).ToString())
                    found.Add(item);
                return true;
            }, IntPtr.Zero);
            return found;
        }

        public static List<WindowItem> GetWindows(string title, string text, string control) { return GetWindow(title, text, control); }
        public static List<WindowItem> TryGetWindows(string title, string text, string control) { return GetWindow(title, text, control); }
        public static List<WindowItem> ControlGetItems(string title, string text, string control) { return GetWindow(title, text, control); }
        public static List<WindowItem> ControlShow(string title, string text, string control) { return GetWindow(title, text, control); }

        /// <summary>
        /// The class names of the child windows of a window (all of them when bFindAll is set,
        /// otherwise those whose title contains szTitle).
        /// </summary>
        public static void EnumChildWindows(IntPtr hWnd, ref SearchData sd, ref List<string> classNames)
        {
            SearchData search = sd;
            List<string> names = classNames;
            EnumChildWindows(hWnd, delegate (IntPtr child, IntPtr lParam)
            {
                StringBuilder sb = new StringBuilder(512);
                GetWindowText(child, sb, sb.Capacity);
                if (search.bFindAll || sb.ToString().Contains(search.szTitle))
                {
                    sb.Length = 0;
                    GetClassName(child, sb, sb.Capacity);
                    names.Add(sb.ToString());
                }
                return true;
            }, IntPtr.Zero);
        }

        public static void ControlEnableDoIt(IntPtr hWnd, bool enable) { EnableWindow(hWnd, enable); }
        /// <summary>
        /// Enables (or disables) a control so it can take the focus.
        /// </summary>
        public static void obtainFocus(IntPtr hWnd, bool enable) { EnableWindow(hWnd, enable); }
        public static bool ControlShow(IntPtr hWnd, WindowShowStyle style) { return ShowWindow(hWnd, (int)style); }
        public static bool IsText(SputnikValue sv) { return sv.IsString(); }

        public static class WindowTools
        {
            public static bool SetWindowPos(IntPtr hWnd, WindowShowStyle style) { return ShowWindow(hWnd, (int)style); }
        }

        public static PixelCoordMode CoordCaretMode = PixelCoordMode.Window;


        /// <summary>
        /// The window that has the input: the foreground window.
        /// </summary>
        public static IntPtr GetClientHwnd()
        {
            return GetForegroundWindow();
        }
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
