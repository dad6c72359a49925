using System;

namespace Sputnik
{
    // Console steps of ConsoleSeek and ConsoleBeep.

    public static class Cursor
    {
        /// <summary>
        /// Console.SetCursorPosition throws when x or y lies outside the buffer.
        /// </summary>
        public static void ConsoleSeek(int x, int y) { Console.SetCursorPosition(x, y); }
    }

    public static class Sound
    {
        public static void beep() { Console.Beep(); }
        public static void beep(int frequency, int duration) { Console.Beep(frequency, duration); }
    }
}
