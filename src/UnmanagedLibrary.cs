using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Sputnik
{
    /// <summary>
    /// A native library loaded by file name (from the program's folder when it is there), whose
    /// functions are called through delegates. Windows loads it with LoadLibrary; elsewhere
    /// (Mono) it is opened with dlopen.
    /// </summary>
    public sealed class UnmanagedLibrary : IDisposable
    {
        private IntPtr handle;

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr LoadLibrary(string fileName);
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern IntPtr GetProcAddress(IntPtr module, string procName);
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FreeLibrary(IntPtr module);

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string fileName, int flags);
        [DllImport("libdl.so.2")]
        private static extern IntPtr dlsym(IntPtr handle, string symbol);
        [DllImport("libdl.so.2")]
        private static extern int dlclose(IntPtr handle);
        [DllImport("libdl.so.2")]
        private static extern IntPtr dlerror();

        private const int RTLD_NOW = 2;

        private static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        public UnmanagedLibrary(string fileName)
        {
            string local = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            if (File.Exists(local))
                fileName = local;

            handle = IsWindows ? LoadLibrary(fileName) : dlopen(fileName, RTLD_NOW);
            if (handle == IntPtr.Zero)
                throw new DllNotFoundException("Unable to load library " + fileName + (IsWindows ? "" : ": " + Marshal.PtrToStringAnsi(dlerror())));
        }

        /// <summary>
        /// The named function as a delegate, or null when the library has no such function.
        /// </summary>
        public TDelegate GetUnmanagedFunction<TDelegate>(string functionName) where TDelegate : class
        {
            IntPtr p = IsWindows ? GetProcAddress(handle, functionName) : dlsym(handle, functionName);
            if (p == IntPtr.Zero)
                return null;
            return (TDelegate)(object)Marshal.GetDelegateForFunctionPointer(p, typeof(TDelegate));
        }

        public void Dispose()
        {
            if (handle != IntPtr.Zero)
            {
                if (IsWindows) FreeLibrary(handle); else dlclose(handle);
                handle = IntPtr.Zero;
            }
        }
    }
}
