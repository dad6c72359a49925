/*
 * Script functions for byte buffers. binarymid copies a slice out of a binary value, and
 * binarycreate hands a byte count and a fill value to the result. Both follow the COREFunction
 * pattern: they check Params.Count, report a wrong count through mystack.AddERROR, evaluate each
 * argument against paramStack and write the outcome into RS.sv.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace Sputnik
{
    public sealed class cfBinaryMid : COREFunction
    {
        public override string Name
        {
            get { return "binarymid"; }
        }
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            //or_binarymid(binarydata, 10)

            if (Params.Count != 2)
            if (Params.Count != 3)
            {
                // Reached only when the count is neither 2 nor 3, because the two nested ifs act
                // as one combined test. No result is set in that case.
                mystack.AddERROR(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name +  " requires 2-3 arguments. Please see the documentation for proper usage.");
                return;
            }

            // The first argument must be an object of binary type. Any other value skips straight
            // to the 0 result at the end.
            SputnikValue sv1 = Params[0].GetItem(paramStack);

            if (sv1.TYPE() == SVType.OBJECT)
            {
                if (sv1.objType == SVObjType.BINARY)
                {
                    int start = 0;
                    int length = 0;
                    int iLength = ((byte[])sv1.GetObject()).Length;
                    if (Params.Count >= 2)
                    {
                        // Start and the optional length are parsed as ints. Without a length the
                        // slice runs to the end: 10 bytes with start 3 gives length 7, covering
                        // indexes 3 to 9.
                        start = myUTILs.STRINGs.ParseInt(Params[1].GetItem(paramStack));
                        if (Params.Count >= 3)
                        {
                            length = myUTILs.STRINGs.ParseInt(Params[2].GetItem(paramStack));
                        }
                        else
                        {
                            length = iLength - start;
                        }
                    }
                    else
                    {
                        length = iLength;
                    }
                    try
                    {
                        // The start must lie inside the data and the slice must not run past its
                        // end. Start 3 with length 8 on 10 bytes fails because 8 > 7. Empty data
                        // never passes, since no start of 0 or more is below a length of 0.
                        if (start >= 0)
                        {
                            if (start < iLength)
                            {
                                if (length <= (iLength - start))
                                {
                                    // A negative length passes the check above but makes this
                                    // allocation throw. The empty catch swallows the exception and
                                    // the 0 result follows.
                                    byte[] Data = new byte[length];
                                    Buffer.BlockCopy((byte[])sv1.GetObject(), start, Data, 0, length);
                                    RS.sv.SetData(Data, SVObjType.BINARY);
                                    return;
                                }
                            }
                        }
                    }catch{}
                    
                   
                    
                    

                    
                }
            }

            // A wrong type, out-of-range bounds and a caught exception all end here, yielding the
            // integer 0 instead of a binary value.
            RS.sv.SetData(0L);
            
        }
    }

    public sealed class cfBinaryCreate : COREFunction
    {
        public override string Name
        {
            get { return "binarycreate"; }
        }
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            //binarycreate(number_of_Bytes)

            if (Params.Count != 1)
            if (Params.Count != 2)
            {
                mystack.AddERROR(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name +  " requires 1 or 2 arguments. Please see the documentation for proper usage.");
                return;
            }

            // The first argument is the count. The optional second is a byte value that defaults
            // to 0 when omitted, and both are passed unchanged to the two-argument SetData.
            int ucReadLength = myUTILs.STRINGs.ParseInt(Params[0].GetItem(paramStack));
            byte ucValue = 0;
            if(Params.Count>=2)
            {
                ucValue = myUTILs.STRINGs.ParseUChar(Params[1].GetItem(paramStack));
            }
            RS.sv.SetData(ucReadLength, ucValue);
        }
    }

}
