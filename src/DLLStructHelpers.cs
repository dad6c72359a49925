using System;
using System.Runtime.InteropServices;

namespace Sputnik
{
    // Small helpers of the structure, pointer and assembly functions (each used by one or two files).

    /// <summary>
    /// Script values read as the type of a structure item.
    /// </summary>
    public static class Lib
    {
        public static string getString(SputnikValue sv) { return (string)sv; }
        public static char getChar(SputnikValue sv) { return (char)sv; }
        public static sbyte getByte(SputnikValue sv) { return (sbyte)sv; }
        public static byte getUByte(SputnikValue sv) { return (byte)sv; }
        public static short getInt16(SputnikValue sv) { return (short)sv; }
        public static ushort getUInt16(SputnikValue sv) { return (ushort)sv; }
        public static int getInt(SputnikValue sv) { return (int)sv; }
        public static uint getUInt32(SputnikValue sv) { return (uint)sv; }
        public static long getInt64(SputnikValue sv) { return (long)sv; }
        public static ulong getUInt64(SputnikValue sv) { return (ulong)sv; }
        public static float getFloat(SputnikValue sv) { return (float)sv; }
        public static double getDouble(SputnikValue sv) { return (double)sv; }
    }

    /// <summary>
    /// Writes one value at an address plus a byte offset.
    /// </summary>
    public static class PTR
    {
        public static void Write(IntPtr ptr, int offset, byte v) { Marshal.WriteByte(ptr, offset, v); }
        public static void Write(IntPtr ptr, int offset, short v) { Marshal.WriteInt16(ptr, offset, v); }
        /// <summary>
        /// The cast keeps the 16 bits in the default unchecked context: 65535 goes in as -1, the
        /// same two bytes.
        /// </summary>
        public static void Write(IntPtr ptr, int offset, ushort v) { Marshal.WriteInt16(ptr, offset, (short)v); }
        public static void Write(IntPtr ptr, int offset, int v) { Marshal.WriteInt32(ptr, offset, v); }
        /// <summary>
        /// Likewise 4294967295 goes in as -1, the same four bytes.
        /// </summary>
        public static void Write(IntPtr ptr, int offset, uint v) { Marshal.WriteInt32(ptr, offset, (int)v); }
        public static void Write(IntPtr ptr, int offset, IntPtr v) { Marshal.WriteIntPtr(ptr, offset, v); }
        /// <summary>
        /// Stores the 4 IEEE bytes of the float through an int with the same bits; for example 1.0f
        /// is stored as 0x3F800000.
        /// </summary>
        public static void Write(IntPtr ptr, int offset, float v) { Marshal.WriteInt32(ptr, offset, BitConverter.ToInt32(BitConverter.GetBytes(v), 0)); }
        /// <summary>
        /// Stores the 8-byte bit pattern of the double unchanged.
        /// </summary>
        public static void Write(IntPtr ptr, int offset, double v) { Marshal.WriteInt64(ptr, offset, BitConverter.DoubleToInt64Bits(v)); }
    }

    /// <summary>
    /// Addresses as script numbers (64 bits wide, so a pointer of a 64-bit process fits).
    /// </summary>
    public static class NativeCV
    {
        public static long intPtr2Int(ref IntPtr ptr) { return ptr.ToInt64(); }
        /// <summary>
        /// On a 32-bit process new IntPtr(long) throws OverflowException for an address that does
        /// not fit in 32 bits.
        /// </summary>
        public static void int2IntPtr(ref IntPtr ptr, long address) { ptr = new IntPtr(address); }
    }

    public static class ERROR_INTERPRETER
    {
        /// <summary>
        /// The parts are joined with single spaces after "name: "; ("f", "bad", "arg") gives "f:
        /// bad arg".
        /// </summary>
        public static string FunctionLogError(string name, params string[] parts) { return name + ": " + string.Join(" ", parts); }
    }

    public static class STACKErrorText
    {
        public static string InBuiltFunctionError(COREFunction function, string text) { return function.Name + ": " + text; }
    }

    public static class SVHelp
    {
        public static void Null(SputnikValue sv) { sv.ReInit(); }
        public static void SVSet(SputnikValue sv, object o, SVObjType type) { sv.SetValueOBJECT(o, type); }
    }
}
