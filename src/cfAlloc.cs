/*
 * Implements the script function alloc, which reserves unmanaged memory of the requested byte
 * count through Marshal.AllocHGlobal and returns its address as a number. An optional second
 * argument above zero fills the block with zeros first, and any exception during allocation or
 * zeroing makes the call return 0.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Sputnik
{
    public sealed class cfAlloc : COREFunction
    {
        public cfAlloc ()
		{
		}
		
		public override string Name
		{
			get { return "alloc"; }
		}
		
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {

            /*
             * alloc($size)
             * alloc($size, 1)
             */

            if (Params.Count != 1 && Params.Count != 2)
            {
                mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, GeneralUtils.captionString(this) + " recieved wrong number of arguments");
                return;
            }

            int i = (int)paramStack.Dereference(Params[0]);

            // A missing second argument counts as 0, so the block is left as AllocHGlobal returned
            // it.
            int z = (Params.Count == 2) ? (int)paramStack.Dereference(Params[1]) : 0;
            

            try
            {
                IntPtr ip = Marshal.AllocHGlobal(i);

                if (z > 0)
                {
                    int j;

                    // Zeroing writes one byte at a time, for example 16 writes for alloc(16, 1).
                    for (j = 0; j < i; j++)
                    {
                        Marshal.WriteByte(ip, j, 0);
                    }
                }

                // The address is returned as a 64-bit integer, so it fits on a 64-bit process.
                RS.sv.assign(ip.ToInt64());
            }
            catch
            {
                RS.sv.assign(0);
            }
        }
    }

};
