using System;
using System.Collections.Generic;

namespace Sputnik
{
    /// <summary>
    /// A native structure laid out from a script definition, held in unmanaged memory.
    /// </summary>
    public sealed class DLLStruct
    {
        public string name = "";
        public int TotalBytes;
        public IntPtr structPTR = IntPtr.Zero;
    }

    /// <summary>
    /// The named structure definitions of one interpreter.
    /// </summary>
    public sealed class DLLStructList : List<DLLStruct>
    {
        public bool Contains(string name)
        {
            return getObject(name) != null;
        }

        public DLLStruct getObject(string name)
        {
            return Find(x => x.name == name.ToLower());
        }
    }
}
