/*
 * Reads a block of another process's memory and returns it either as raw bytes or converted to a
 * struct value. The target is given as a numeric process id, or as a window title and class whose
 * owning process is looked up. In both cases the process is opened with full access, the requested
 * byte count is read at the given address, and the handle is closed afterwards. The result is 0
 * when no process could be opened or no conversion took place.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfReadMem : COREFunction
    {
        public cfReadMem() { }

        public override string Name { get { return "readmem"; } }
        /// <summary>
        /// Expects five arguments: target (process id or window title), window class, address,
        /// type, and byte count.
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 5)
            {
                STACK.Stack_Error(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "Ś…");
                return;
            }
            SputnikValue p1 = Params[0].Evaluate(paramStack);
            string p2 = SUPER.Array2String(Params[1].Evaluate(paramStack));
            long p3 = SUPER.String2Int64(Params[2].Evaluate(paramStack));
            Params[3].Evaluate(paramStack);

            IntPtr h2 = IntPtr.Zero;
            IntPtr hprocess = IntPtr.Zero;
            bool bWindowFound = false;
            // A numeric target is opened directly as a process id. Otherwise FindWindow is
            // searched with class p2 and title p1, and an empty string is passed as null so that
            // it matches any window.
            if (SUPER.IsNumericType(p1))
            {
                hprocess = NativeMethodsSputnik.OpenProcess(NativeMethodsSputnik.ProcessAccess.AllAccess, false, SUPER.Array2Int32(p1));
                if (SUPER.VoidPToInt64(ref hprocess) > 0)
                {
                    bWindowFound = true;
                }
            }
            else
            {
                h2 = NativeMethodsSputnik.FindWindow(p2 == "" ? null : p2, SUPER.Array2String(SUPER.Array2String(p1) == "" ? null : p1));
            }

            // In the numeric branch h2 stays zero, so this block runs only for a window that was
            // found. The window's owning process id is then opened.
            if (SUPER.VoidPToInt64(ref h2) > 0)
            {
                UInt32 processID;
                processID = 0;
                NativeMethodsSputnik.GetWindowThreadProcessId(h2, out processID);
                hprocess = NativeMethodsSputnik.OpenProcess(NativeMethodsSputnik.ProcessAccess.AllAccess, false, (int)processID);
                if (SUPER.VoidPToInt64(ref hprocess) > 0)
                {
                    bWindowFound = true;
                }
            }
            bool bMatchFound = false;
            if (bWindowFound)
            {
                // The byte count is evaluated only after a process handle has been obtained.
                int readSize = SUPER.Array2Int32(Params[4].Evaluate(paramStack));
                byte[] resultArr = ReadByteArray(hprocess, new IntPtr(p3), readSize);

                // The literal type "STRUCT" returns the raw byte array. Any other type is passed,
                // together with the bytes, to the bytearray2struct function, which writes its own
                // result into RS.
                if (SUPER.RemoveDQs(SUPER.Array2String(Params[3].Evaluate(paramStack))) == "STRUCT")
                {
                    SputnikValue.Copy(RS.sv, resultArr); //Conversion from Byte Array to SV var.
                    bMatchFound = true;
                }
                else
                {
                    COREFunction cfC = COREFunction.all.Find("bytearray2struct");
                    if (cfC != null)
                    {
                        SputnikValue tmp2 = new SputnikValue();
                        SputnikValue.Copy(tmp2, resultArr);
                        List<Computable> tmpParams = new List<Computable>();
                        tmpParams.Add(Params[3]);
                        tmpParams.Add(new SVLink(tmp2));
                        cfC.Call(ref myObject, ref RS, tmpParams, paramStack, mystack);
                        tmpParams.Clear();
                        tmpParams = null;
                        bMatchFound = true;
                    }
                }
                // The handle is closed on both conversion paths.
                NativeMethodsSputnik.CloseHandle(hprocess);
            }

            if (!bMatchFound)
            {
                SputnikValue.Copy(RS.sv, 0);
            }
        }

        /// <summary>
        /// Allocates iSize bytes and reads into them. The buffer is returned whatever
        /// ReadProcessMemory reports, so bytes it did not fill stay zero.
        /// </summary>
        public byte[] ReadByteArray(IntPtr hProcess, IntPtr pAddress, int iSize)
        {
            byte[] arr1Bytes = new byte[iSize];
            int lpNumberOfBytesRead = 0;
            NativeMethodsSputnik.ReadProcessMemory(hProcess, pAddress, arr1Bytes, iSize, out lpNumberOfBytesRead);
            return arr1Bytes;
        }
    }
}
