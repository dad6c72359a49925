/*
 * Implements a script function that appends the bytes of a binary object to the end of an open
 * file object. It requires exactly two arguments and evaluates both. The first must be a file
 * object that holds a FileStream. The whole byte array is written after seeking to the end, and
 * the result is 1 on success and 0 otherwise.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Sputnik
{
    public sealed class cfFileAppendBinary : COREFunction
    {
        public override String Name { get { return "FileAppendBinary"; } }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            //FileAppendBinary, file[Object], data[Object]
            if (Params.Count() != 2)
            {
                mystack.RaiseError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + " " + DEFAULT_STRINGS.DEFAULT_WRONG_PARAM_COUNT_ERROR);
                return;
            }

            SputnikValue param1 = Params[0].execute(paramStack);
            SputnikValue param2 = Params[1].execute(paramStack);

            if (param1.TYPE() == SVType.OBJECT && param1.GetObject().Type == SVObjType.FILE)
            {
                FileStream logFile = (FileStream)param1.GetObject().oVal;
                if (logFile == null)
                {
                    mystack.RaiseError(STACKErrors.OBJECT_NULL, Name + " " + DEFAULT_STRINGS.DEFAULT_WRONG_ZERO_ERROR);
                    return;
                }

                try
                {
                    if (param2.TYPE() == SVType.OBJECT)
                    {
                        if (param2.GetObject().Type == SVObjType.BINARY)
                        {
                            // Seeking to the end first turns the write into an append, wherever
                            // earlier reads or writes left the stream position; the returned
                            // length is not used.
                            Int64 len = logFile.Seek(0, SeekOrigin.End);
                            logFile.Write((byte[])param2.GetObject().oVal, 0, ((byte[])param2.GetObject().oVal).Length);
                            RS.sv.setL(1);
                            return;
                        }
                    }
                    // Reached when the data argument is not a binary object: nothing is written
                    // and the result is 0.
                    RS.sv.setL(0);
                }
                catch
                {
                    // An exception from the seek or the write gives 0 instead of a script error.
                    RS.sv.setL(0);
                }
            }
            else
                mystack.RaiseError(STACKErrors.OBJECT_NULL, Name + " " + DEFAULT_STRINGS.DEFAULT_WRONG_ZERO_ERROR);
        }
    }
}
