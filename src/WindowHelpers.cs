using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Sputnik
{
    // Small helpers of the window, mouse, keyboard and pixel functions.

    /// <summary>
    /// Window searches by title and text.
    /// </summary>
    public static class SharedFuncs
    {
        public static List<WinFuncs.WindowItem> GetWindows(string title, string text) { return WinFuncs.getHWNDS(title, text, ""); }
    }

    public static class User32
    {
        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);
    }

    /// <summary>
    /// Virtual-key codes of the modifier keys.
    /// </summary>
    public enum VK : uint
    {
        SHIFT = 0x10,
        CONTROL = 0x11,
        MENU = 0x12,
        LWIN = 0x5B
    }

    /// <summary>
    /// The bytes of a colour held as 0x00BBGGRR (red in the low byte).
    /// </summary>
    public static class BitConv
    {
        public static void Swap(ref int color) { color = (color & 0xFF) << 16 | color & 0xFF00 | (color >> 16) & 0xFF; }
        public static byte R(int color) { return (byte)(color & 0xFF); }
        public static byte G(int color) { return (byte)((color >> 8) & 0xFF); }
        public static byte B(int color) { return (byte)((color >> 16) & 0xFF); }
    }

    public static class SVLong
    {
        public static SputnikValue Create(long value) { return new SputnikValue(value); }
    }

    public static class SVString
    {
        public static SputnikValue Create(string value) { return new SputnikValue(value); }
    }

    public static class objconvert
    {
        public static double doubleFromsv(SputnikValue sv) { return (double)sv; }
    }

    public static class Types
    {
        public const SVType ST_OBJECT = SVType.OBJECT;
    }

    public static class LongExtensions
    {
        public static int ToInt32(this long value) { return (int)value; }
    }
}
