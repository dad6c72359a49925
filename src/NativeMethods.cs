using System.Runtime.InteropServices;

namespace Sputnik
{
    /// <summary>
    /// user32 calls of the keyboard functions.
    /// </summary>
    public static class NativeMethods
    {
        [DllImport("user32.dll")]
        public static extern short GetKeyState(int nVirtKey);
        [DllImport("user32.dll")]
        public static extern short GetAsyncKeyState(int vKey);
    }
}
