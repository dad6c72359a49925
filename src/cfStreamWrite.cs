/*
 * Script function that writes the bytes of a BINARY object into a script STREAM object at the
 * stream's current position, advancing that position by the array length. It ends with 1 after
 * writing, and with 0 if the first argument is not a stream or the second is not a BINARY object.
 * The stream is handled as a MemoryStream.
 */
using System;
using System.IO;
using System.Collections.Generic;
namespace Sputnik
{
    public sealed class cfStreamWrite : COREFunction
    {
        public cfStreamWrite() : base()
        {
        }
        public override string Name
        {
            get
            {
                return "streamwrite";
            }
        }
        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 2)
            {
                mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "() function called with too few parameters. You need to pass in one parameter.");
                return;
            }
            SputnikValue streamSV = Params[0].getSV(paramStack);
            if (streamSV.type == SVType.OBJECT)
            {
                if (streamSV.objType == SVObjType.STREAM)
                {
                    MemoryStream s = (MemoryStream)streamSV.objValue;
                    SputnikValue dataSV = Params[1].getSV(paramStack);
                    // Only BINARY objects are accepted as data. Strings or numbers are not
                    // converted and give 0 without writing anything.
                    if (dataSV.type == SVType.OBJECT && dataSV.objType == SVObjType.BINARY)
                    {
                        byte[] byteArr = (byte[])dataSV.objValue;
                        // The whole array is written, so an empty array writes nothing but still
                        // ends with 1.
                        s.Write(byteArr, 0, byteArr.Length);
                        RS.sv.setObject(byteArr, SVObjType.BINARY);
                        RS.sv.setLong(1);
                        return;
                    }
                    RS.sv.setLong(0);
                    return;
                }
            }
            RS.sv.setLong(0);
        }
    }
}
