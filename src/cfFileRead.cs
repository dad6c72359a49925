/*
 * Implements FileRead, which reads bytes from the FileStream held in a script FILE object and
 * returns them as a string with one char per byte. With a byte count it requests that many bytes.
 * Without one it reads from the current position to the end. A non-file argument or a null stream
 * sets an OBJECT_NULL error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;


namespace Sputnik
{
    public sealed class cfFileRead : COREFunction
    {
        public override string Name { get { return "FileRead"; } }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if ((Params.Count() != 1) && (Params.Count() != 2))
            {
                mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "Requires 1 or 2 Parameters: FileRef, Bytes");
                return;
            }

            SputnikValue SVFileRef = U.asObjRef(Params[0], paramStack);
            int Len = 0;

            if (U.getSVType(SVFileRef) == SVType.OBJECT)
            {
                if (U.getObjType(U.getObject(SVFileRef)) == SVObjType.FILE)
                {
                    System.IO.FileStream fRef = (System.IO.FileStream)U.getObjRef(U.getObject(SVFileRef));
                    if (fRef == null)
                    {
                        mystack.SetError(STACKErrors.OBJECT_NULL, "FileHandle is Null");
                        return;
                    }
                    try
                    {
                        if (Params.Count() == 2)
                        {
                            Len = (int)U.getInt(U.asObjRef(Params[1], paramStack));
                        }
                        else
                        {
                            // The remaining length is cast to int, so a 100-byte file at position
                            // 40 gives Len 60.
                            Len = (int)(fRef.Length - fRef.Position);      
                        }

                        char[] ret = new char[Len];
                        byte[] tmpbytes = new byte[Len];
                        // Read may return fewer bytes than requested, and fLen records the actual
                        // count used for trimming below.
                        int fLen = fRef.Read(tmpbytes, 0, Len);

                        int i = 0;
                        // Each byte becomes the char with the same code from 0 to 255, a direct
                        // widening with no text decoding.
                        foreach (byte b in tmpbytes)
                        {
                            ret[i] = (char)tmpbytes[i];
                            i++;
                        }

                        // Trimming to fLen drops the zero-filled tail that was not read, and at
                        // end of file fLen is 0, which gives an empty string.
                        Array.Resize(ref ret, fLen);
                        U.setStr(RS.sv, U.CharArrayToString(ret));
                    }
                    catch
                    {
                        // Any failure here, including a negative Len rejected by the array
                        // allocation, returns 0 instead of a string.
                        U.setInt(RS.sv, 0);
                    }

                    return;
                }

            }

            // Reached for any first argument that is not a FILE object.
            mystack.SetError(STACKErrors.OBJECT_NULL, "FileHandle is Null");
        }
    }
}
