using System.Threading;

namespace Sputnik
{
    /// <summary>
    /// The payload of an OBJECT value: the wrapped .NET object and what kind of object it is.
    /// </summary>
    public sealed class SVObject
    {
        private static long lastID = 0;

        public SVObjType Type;
        public object oVal;
        public long ID;

        public SVObject(SVObjType Type, object oVal)
        {
            this.Type = Type;
            this.oVal = oVal;
            ID = Interlocked.Increment(ref lastID);
        }

        public SVObjType obType { get { return Type; } }
        public SVObjType type { get { return Type; } }
        public SVObjType objType { get { return Type; } }
        public SVObjType o_type { get { return Type; } }
        public object value { get { return oVal; } }
        public object obj { get { return oVal; } }
        public System.IO.MemoryStream stream() { return (System.IO.MemoryStream)oVal; }
        public SVObjType objectKind { get { return Type; } }
        public object subObject { get { return oVal; } }
        public Class Get() { return oVal as Class; }
        public T Get<T>() { return (T)oVal; }

        /// <summary>
        /// The script class instance this object holds, or null when it holds something else.
        /// </summary>
        public Class ToClass() { return oVal as Class; }
        public Class GetClass() { return oVal as Class; }
        // The object held, by the type the caller expects.
        public static explicit operator Class(SVObject o) { return (Class)o.oVal; }
        public static explicit operator GUIObject(SVObject o) { return (GUIObject)o.oVal; }
        public static explicit operator DLLStruct(SVObject o) { return (DLLStruct)o.oVal; }
        public static explicit operator SputnikSocket(SVObject o) { return (SputnikSocket)o.oVal; }
        public static explicit operator byte[](SVObject o) { return (byte[])o.oVal; }
        public static explicit operator System.IO.FileStream(SVObject o) { return (System.IO.FileStream)o.oVal; }
        public static explicit operator System.IO.MemoryStream(SVObject o) { return (System.IO.MemoryStream)o.oVal; }
        public static explicit operator System.Reflection.Assembly(SVObject o) { return (System.Reflection.Assembly)o.oVal; }
        /// <summary>
        /// A copy of the wrapper; both copies hold the same object.
        /// </summary>
        public SVObject CloneObject()
        {
            return new SVObject(Type, oVal);
        }

        /// <summary>
        /// Drops the wrapped object; the object itself is left to its other holders.
        /// </summary>
        public void NullObject()
        {
            oVal = null;
        }
        public SVObjType objtype { get { return Type; } }

        public object Value { get { return oVal; } }
        public SVObjType oType { get { return Type; } }
        public SVObjType OO { get { return Type; } }
    }
}
