using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Sputnik;

namespace Singletons
{
    // The one-operation steps that the functions of A.cs run through.

    // Parameters, errors and results.

    internal static class InstanceHolder0993
    {
        public static int Count(List<Computable> Params) { return Params.Count; }
    }

    internal static class StaticHolder45
    {
        public static Computable Invoke(List<Computable> Params, int i) { return Params[i]; }
    }

    internal static class InstanceHolder0414
    {
        public static SputnikValue Invoke(Computable c, STACK mystack) { return c.GetSV(mystack); }
    }

    internal static class SingletonHolder0497
    {
        public static void Invoke(STACK mystack, STACKErrors eTYPE, string eMSG) { mystack.ThrowException(eTYPE, eMSG); }
    }

    internal static class SingletonHolder1333
    {
        public static string Execute(string name, string text) { return name + text; }
    }

    internal static class StaticHolder1472
    {
        public static string Invoke(COREFunction function) { return function.Name; }
    }

    internal static class InstanceHolder0737
    {
        public static void Invoke(SputnikValue sv, long value) { sv.SetValueINT64(value); }
    }

    internal static class InstanceHolder0433
    {
        public static void Invoke(SputnikValue sv, int value) { sv.SetValueINT32(value); }
    }

    internal static class UInt16ValueSetter
    {
        public static void Invoke(SputnikValue sv, ushort value) { sv.SetValueUINT16(value); }
    }

    internal static class StaticHolder094
    {
        public static void Invoke(SputnikValue sv, ulong value) { sv.SetValueUINT64(value); }
    }

    internal static class ReturnValueSetter
    {
        public static void Invoke(SputnikValue sv, object value, SVObjType type) { sv.SetValueOBJECT(value, type); }
    }

    internal static class NumberToSV
    {
        public static SputnikValue Execute(long value) { return new SputnikValue(value); }
    }

    // Reading values.

    internal static class Holder098
    {
        public static string Execute(SputnikValue sv) { return (string)sv; }
    }

    internal static class Holder1072
    {
        public static int Execute(SputnikValue sv) { return (int)sv; }
    }

    internal static class StaticHolder121
    {
        public static byte Execute(SputnikValue sv) { return (byte)sv; }
    }

    internal static class SingletonHolder109
    {
        public static ushort Execute(SputnikValue sv) { return (ushort)sv; }
    }

    internal static class SVToUShortConverter
    {
        public static ulong Execute(SputnikValue sv) { return (ulong)sv; }
    }

    internal static class InstanceHolder0584
    {
        public static SVType Invoke(SputnikValue sv) { return sv.TYPE(); }
    }

    internal static class SingletonHolder1376
    {
        public static SVObject Invoke(SputnikValue sv) { return sv.GetObject(); }
    }

    internal static class InstanceHolder1335
    {
        public static SVObjType Invoke(SVObject obj) { return obj.Type; }
    }

    internal static class SingletonHolder1498
    {
        public static object Invoke(SVObject obj) { return obj.oVal; }
    }

    // Arrays.

    internal static class SingletonHolder0935
    {
        public static void Invoke(SputnikValue sv) { sv.SetValueArray(); }
    }

    internal static class SingletonHolderTwo
    {
        public static SVList Invoke(SputnikValue sv) { return sv.GetArray(); }
    }

    internal static class CargoHolder
    {
        public static void Invoke(SVList list) { list.Clear(); }
    }

    internal static class InstanceHolder0553
    {
        public static void Invoke(SVList list, SputnikValue sv) { list.Push(sv); }
    }

    // Releasing values.

    internal static class SVReleaser
    {
        public static void Invoke(SputnikValue sv) { sv.GetObject().NullObject(); }
    }

    internal static class SingletonHolder0826
    {
        public static void Invoke(SputnikValue sv) { sv.GetObject().NullObject(); }
    }

    internal static class RouterHolder
    {
        public static void Invoke(SputnikValue sv) { sv.FreeObject(); }
    }

    // Colours.

    internal static class InstanceHolder0554
    {
        // Red in the low byte and blue in the third, the order GetGValue/GetBValue and the
        // colour properties of GUI objects read.
        public static int Execute(byte r, byte g, byte b) { return r | (g << 8) | (b << 16); }
    }

    internal static class SingletonHolder0192
    {
        public static ColorDialog Execute() { return new ColorDialog(); }
    }

    internal static class InstanceHolder0464
    {
        public static void Invoke(ColorDialog cd, bool value) { cd.AllowFullOpen = value; }
    }

    internal static class HolderSeventySeven
    {
        public static void Invoke(ColorDialog cd, bool value) { cd.AnyColor = value; }
    }

    internal static class InstanceHolder108
    {
        public static void Invoke(ColorDialog cd, bool value) { cd.FullOpen = value; }
    }

    internal static class InstanceHolder0996
    {
        public static DialogResult Invoke(ColorDialog cd) { return cd.ShowDialog(); }
    }

    internal static class SingletonHolder1083
    {
        public static Color Invoke(ColorDialog cd) { return cd.Color; }
    }

    internal static class InstanceHolder1465
    {
        public static long Execute(ref Color c) { return c.R; }
    }

    internal static class InstanceHolder0502
    {
        public static long Execute(ref Color c) { return c.G; }
    }

    internal static class StaticHolder22
    {
        public static long Execute(ref Color c) { return c.B; }
    }

    internal static class InstanceHolder1232
    {
        public static long Execute(ref Color c) { return c.ToArgb(); }
    }

    // Files and streams.

    internal static class InstanceHolder0388
    {
        public static bool Execute(string path) { return File.Exists(path); }
    }

    internal static class InstanceHolder0398
    {
        public static FileStream Execute(string path) { return new FileStream(path, FileMode.Open, FileAccess.Read); }
    }

    internal static class GZipStreamFactory
    {
        public static GZipStream Execute(Stream stream, CompressionMode mode) { return new GZipStream(stream, mode); }
    }

    internal static class StaticHolder50
    {
        public static int Invoke(Stream stream, byte[] buffer, int offset, int count) { return stream.Read(buffer, offset, count); }
    }

    internal static class SingletonHolder1177
    {
        public static int Execute(byte[] bytes, int index) { return BitConverter.ToInt32(bytes, index); }
    }

    internal static class InstanceHolder125
    {
        public static long Invoke(Stream stream) { return stream.Length; }
    }

    internal static class SingletonHolder0402
    {
        public static void Invoke(Stream stream) { stream.Close(); }
    }

    internal static class InstanceHolder0857
    {
        public static void Invoke(Stream stream) { stream.Dispose(); }
    }

    // The console window.

    internal static class HolderOneHundredFortyNine
    {
        public static string Execute() { return Console.Title; }
    }

    internal static class StaticHolder40
    {
        public static void Execute(string title) { Console.Title = title; }
    }

    internal static class Holder1522
    {
        private static readonly Random rand = new Random();

        /// <summary>
        /// A text of the given length made of random letters and digits.
        /// </summary>
        public static string Execute(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            char[] text = new char[length];
            lock (rand)
                for (int i = 0; i < length; i++)
                    text[i] = chars[rand.Next(chars.Length)];
            return new string(text);
        }
    }

    internal static class SingletonHolder0936
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        public static IntPtr Execute(string className, string windowName) { return FindWindow(className, windowName); }
    }

    internal static class InstanceHolder0673
    {
        public static bool Execute(IntPtr a, IntPtr b) { return a != b; }
    }

    internal static class LegendHolder
    {
        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        public static bool Execute(IntPtr hWnd, int nCmdShow) { return ShowWindow(hWnd, nCmdShow); }
    }

    internal static class InstanceHolder0506
    {
        public static void Execute(int width) { Console.BufferWidth = width; }
    }

    internal static class InstanceHolder0677
    {
        public static int Execute() { return Console.BufferWidth; }
    }

    internal static class SingletonHolder0044
    {
        public static void Execute(int height) { Console.BufferHeight = height; }
    }

    internal static class SingletonHolder0764
    {
        public static int Execute() { return Console.BufferHeight; }
    }

    internal static class InstanceHolder1206
    {
        public static void Invoke(CONSOLE console) { console.Clear(); }
    }
}
