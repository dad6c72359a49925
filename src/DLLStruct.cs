using System;
using System.Collections.Generic;

namespace Sputnik
{
    /// <summary>
    /// The kind of one item of a native structure.
    /// </summary>
    public enum DLLStructItemType
    {
        INT32,
        PTRCHAR,
        PTRWCHAR,
        CHAR,
        WCHAR,
        BYTE,
        UBYTE,
        INT16,
        INT64,
        UINT16,
        UINT32,
        UINT64,
        FLOAT,
        DOUBLE,
        POINTER,
        UPOINTER,
        STRUCT,
    }

    /// <summary>
    /// One item of a native structure: its name, kind, element size and, for an array, the count.
    /// A STRUCT item names the stored layout it holds in StructName.
    /// </summary>
    public sealed class DLLStructItem
    {
        public string Name = "";
        public string StructName = "";
        public bool isArray;
        public int iArraySize;
        public DLLStructItemType vTYPE;
        public int ElementSize;
        public int TotalBytes;
    }

    /// <summary>
    /// A native structure laid out from a script definition: its items in order (each item starts
    /// where the previous one ends), the total size, and the unmanaged memory that holds it.
    /// </summary>
    public sealed class DLLStruct
    {
        public string Name = "";
        public string DefString = "";
        public int TotalBytes;
        public IntPtr structPTR = IntPtr.Zero;
        public List<DLLStructItem> StructItems = new List<DLLStructItem>();

        public void AddItem(DLLStructItem item)
        {
            StructItems.Add(item);
            TotalBytes += item.TotalBytes;
        }

        /// <summary>
        /// A copy of the layout (the items are shared, they are never changed) with the same pointer.
        /// </summary>
        public DLLStruct Clone()
        {
            DLLStruct copy = (DLLStruct)MemberwiseClone();
            copy.StructItems = new List<DLLStructItem>(StructItems);
            return copy;
        }

        public static DLLStruct Clone(DLLStruct source)
        {
            return source.Clone();
        }
    }

    /// <summary>
    /// The named structure definitions of one interpreter (names are stored in lower case).
    /// </summary>
    public sealed class DLLStructList : List<DLLStruct>
    {
        public bool Contains(string name)
        {
            return getObject(name) != null;
        }

        public DLLStruct getObject(string name)
        {
            return Find(x => x.Name == name.ToLower());
        }
    }
}
