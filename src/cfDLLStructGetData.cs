/*
 * Reads one element of a DLL struct's unmanaged memory and turns it into a script value. Call
 * checks the argument count and resolves the element name through
 * cfDLLStructSetData.GetStructItem, piece by piece when the name contains "Struct", to get an
 * offset, item size, element count and item type. It then optionally checks an element index,
 * reads the bytes at structPTR plus that offset with Marshal, and stores the converted value in
 * RS.sv. Each failure is reported through mystack.CauseException, followed at once by a return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Sputnik
{
    /// <summary>
    /// Core function whose Call reads a value out of a DLLStruct object, the read counterpart that
    /// borrows its element lookup from cfDLLStructSetData.
    /// </summary>
    public sealed class cfDLLStructGetData : COREFunction
    {
        /// <summary>
        /// This name is used in every error message below and is passed to GetStructItem, which
        /// also reports errors with it.
        /// </summary>
        public override string Name { get { return "DLLStructGetData"; } }

        /// <summary>
        /// The result goes out through RS.sv rather than a return value. Argument 0 must be a
        /// DLLSTRUCT object, argument 1 names the element, and an optional argument 2 picks an
        /// element index.
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            //Makes sure it has enough parameters - IE: exactly 2 or 3 parameters
            if (Params.Count != 2 && Params.Count != 3)
            { mystack.CauseException(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, ERROR_INTERPRETER.FunctionLogError(Name, "WRONG_PARAM_COUNT")); return; }

            SputnikValue pObject = Params[0].Compute(paramStack);

            // The && short-circuits, so value.obj is only touched once the value is known to be an
            // object.
            if (pObject.type == SVType.OBJECT && pObject.value.obj.type == SVObjType.DLLSTRUCT)
            {
                DLLStruct thisDLLStruct = (DLLStruct)pObject.value.obj.value;

                // dstruct is passed by ref to GetStructItem and may be replaced there, but every
                // read below uses thisDLLStruct.structPTR, so the final offset is measured from
                // the top-level struct's memory.
                DLLStruct dstruct = thisDLLStruct;
                string param = Params[1].Compute(paramStack).sValue;

                bool isFound = false;
                int structOffset = 0;
                int numElements = 0;
                bool isArray = false;
                int iSize = 0;
                string firstElementString = "";
                DLLStructItemType dType = DLLStructItemType.INT32;

                // This is an ordinal, case-sensitive split that keeps empty pieces, so
                // "outerStructinner" gives "outer" then "inner", a name without "Struct" is one
                // piece, and a leading "Struct" yields an empty first piece that is still looked
                // up.
                string[] split = param.Split(new string[] { "Struct" }, StringSplitOptions.None);
                foreach (string prompt in split)
                {
                    // isFound is cleared before each piece so one piece's success can't hide a
                    // failed lookup of the next, while structOffset and the other ref values carry
                    // over from piece to piece.
                    isFound = false;
                    cfDLLStructSetData.GetStructItem(Name, ref dstruct, ref RS, mystack, prompt, ref structOffset, ref iSize, ref isArray, ref numElements, ref dType, ref isFound, ref firstElementString);

                    // GetStructItem may already have raised an error on the stack; stopping here
                    // prevents a second error and any memory read.
                    if (mystack.bExceptionTriggered)
                    { return; }

                    //Searches for the right index in the DLLStruct
                    if (!isFound)
                    { mystack.CauseException(STACKErrors.OBJECT_NULL, ERROR_INTERPRETER.FunctionLogError(Name, "ELEMENT_MANIPULATION_FAILED", param, "ELEMENT_MANIPULATION_NOT_FOUND")); return; }
                }

                if (!isFound)
                { mystack.CauseException(STACKErrors.OBJECT_NULL, ERROR_INTERPRETER.FunctionLogError(Name, "ELEMENT_MANIPULATION_FAILED", param, "ELEMENT_MANIPULATION_NOT_FOUND")); return; }

                //Now do the index/array search
                int iIndex = 0;
                if (Params.Count == 3)
                {
                    // The index goes through a double and Convert.ToInt32, which rounds half to
                    // even, so 2.5 becomes 2 and 3.5 becomes 4.
                    iIndex = Convert.ToInt32(Params[2].Compute(paramStack).ToDouble());

                    // Valid indexes run from 0 to numElements - 1; with numElements 4, index 4 or
                    // -1 is rejected before any memory is touched.
                    if (iIndex < 0 || iIndex >= numElements)
                    {
                        mystack.CauseException(STACKErrors.FUNCTION_WRONG_PARAM_TYPE, Name + ": element '" + param + "' accessed with index " + iIndex + " is out of bounds - does 'NumElements' match your struct initilization?");
                        return;
                    }
                }


                // Every case below follows one pattern: with an index it reads at structOffset +
                // iSize * iIndex (offset 8, size 4, index 2 reads byte 16), and without one it
                // reads at structOffset. Numeric types without an index return only the first
                // element.
                switch (dType)
                {
                    case DLLStructItemType.PTRCHAR:
                        if (Params.Count == 3)
                        {
                            // The struct slot holds a pointer, so the pointer is read first and
                            // the ANSI string it points to is then read from that address.
                            string strPTRPlus = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(System.Runtime.InteropServices.Marshal.ReadIntPtr(thisDLLStruct.structPTR, structOffset + (iSize * iIndex)));
                            RS.sv.Set(strPTRPlus);
                            break;
                        }
                        string strPTR = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(System.Runtime.InteropServices.Marshal.ReadIntPtr(thisDLLStruct.structPTR, structOffset));
                        RS.sv.Set(strPTR);
                        break;
                    case DLLStructItemType.PTRWCHAR:
                        if (Params.Count == 3)
                        {
                            // Same two-step read as the ANSI case, but the target string is read
                            // as UTF-16.
                            string strPTRPlus = System.Runtime.InteropServices.Marshal.PtrToStringUni(System.Runtime.InteropServices.Marshal.ReadIntPtr(thisDLLStruct.structPTR, structOffset + (iSize * iIndex)));
                            RS.sv.Set(strPTRPlus);
                            break;
                        }
                        string strPTRW = System.Runtime.InteropServices.Marshal.PtrToStringUni(System.Runtime.InteropServices.Marshal.ReadIntPtr(thisDLLStruct.structPTR, structOffset));
                        RS.sv.Set(strPTRW);
                        break;
                    case DLLStructItemType.CHAR:
                        if (Params.Count == 3)
                        {
                            char aChar = (char)System.Runtime.InteropServices.Marshal.ReadByte(thisDLLStruct.structPTR, structOffset + (iSize * iIndex));
                            RS.sv.Set(aChar.ToString());
                            break;
                        }
                        // For a char array with no index, bytes are read from the element's start
                        // until the first zero byte or the element's end and returned as one
                        // string.
                        if (isArray == true)
                        {
                            StringBuilder sB = new StringBuilder();
                            int i = 0;
                            // The bound is the whole element in bytes, so a char[8] stops after 8
                            // bytes even if no zero byte is found.
                            while (i < numElements * iSize)
                            {
                                var c = System.Runtime.InteropServices.Marshal.ReadByte(thisDLLStruct.structPTR, structOffset + i);
                                // ReadByte returns an unsigned byte, so this test only fires on a
                                // zero byte.
                                if (c <= 0) break;
                                // Each byte becomes the char with the same code, with no code page
                                // applied, so 0xE9 gives 'é'.
                                sB.Append((char)c);

                                i++;
                            }

                            RS.sv.Set(sB.ToString());
                            break;
                        }

                        byte bt = System.Runtime.InteropServices.Marshal.ReadByte(thisDLLStruct.structPTR, structOffset);
                        RS.sv.Set(((char)bt).ToString());

                        break;
                    case DLLStructItemType.WCHAR:
                        if (Params.Count == 3)
                        {
                            short aWChar = System.Runtime.InteropServices.Marshal.ReadInt16(thisDLLStruct.structPTR, structOffset + (iSize * iIndex));
                            RS.sv.Set(((char)aWChar).ToString());
                            break;
                        }
                        if (isArray == true)
                        {
                            StringBuilder sB = new StringBuilder();
                            int i = 0;
                            // i counts bytes and steps by 2 per UTF-16 unit; with numElements 3
                            // and iSize 2 it reads offsets 0, 2 and 4.
                            while (i < numElements * iSize)
                            {
                                short c = System.Runtime.InteropServices.Marshal.ReadInt16(thisDLLStruct.structPTR, structOffset + i);
                                if (c == 0) break;
                                sB.Append((char)c);
                                i = i + 2;
                            }

                            RS.sv.Set(sB.ToString());
                            break;
                        }

                        short aWChar2 = System.Runtime.InteropServices.Marshal.ReadInt16(thisDLLStruct.structPTR, structOffset);
                        RS.sv.Set(((char)aWChar2).ToString());

                        break;
                    case DLLStructItemType.BYTE:
                        if (Params.Count == 3)
                        {
                            byte aBYTE = System.Runtime.InteropServices.Marshal.ReadByte(thisDLLStruct.structPTR, structOffset + (iSize * iIndex));
                            // Single BYTE values are returned signed, so a stored 200 comes back
                            // as -56.
                            RS.sv.Set((sbyte)aBYTE);
                            break;
                        }
                        if (isArray == true)
                        {
                            // Unlike the single-value reads, the array form returns raw unsigned
                            // bytes, so 0xFF is -1 when indexed but 255 in the whole-array result.
                            byte[] bytes = new byte[numElements];
                            for (int i = 0; i < numElements; i++)
                            {
                                bytes[i] = System.Runtime.InteropServices.Marshal.ReadByte(thisDLLStruct.structPTR, structOffset + (iSize * i));
                            }
                            RS.sv.Set(bytes);
                            break;
                        }

                        byte aSBYTE = System.Runtime.InteropServices.Marshal.ReadByte(thisDLLStruct.structPTR, structOffset);
                        RS.sv.Set((sbyte)aSBYTE);

                        break;
                    case DLLStructItemType.UBYTE:
                        if (Params.Count == 3)
                        {
                            byte aUBYTE = System.Runtime.InteropServices.Marshal.ReadByte(thisDLLStruct.structPTR, structOffset + (iSize * iIndex));
                            // UBYTE keeps the byte unsigned, so 200 stays 200.
                            RS.sv.Set(aUBYTE);
                            break;
                        }
                        if (isArray == true)
                        {
                            byte[] bytes = new byte[numElements];
                            for (int i = 0; i < numElements; i++)
                            {
                                bytes[i] = System.Runtime.InteropServices.Marshal.ReadByte(thisDLLStruct.structPTR, structOffset + (iSize * i));
                            }
                            RS.sv.Set(bytes);
                            break;
                        }

                        byte aUByte = System.Runtime.InteropServices.Marshal.ReadByte(thisDLLStruct.structPTR, structOffset);
                        RS.sv.Set(aUByte);

                        break;
                    case DLLStructItemType.INT16:
                        if (Params.Count == 3)
                        {
                            short aInt16 = System.Runtime.InteropServices.Marshal.ReadInt16(thisDLLStruct.structPTR, structOffset + (iSize * iIndex));
                            RS.sv.Set(aInt16);
                            break;
                        }

                        short aInt16Two = System.Runtime.InteropServices.Marshal.ReadInt16(thisDLLStruct.structPTR, structOffset);
                        RS.sv.Set(aInt16Two);
                        break;
                    case DLLStructItemType.INT32:
                        if (Params.Count == 3)
                        {
                            Int32 aInt32 = System.Runtime.InteropServices.Marshal.ReadInt32(thisDLLStruct.structPTR, structOffset + (iSize * iIndex));
                            RS.sv.Set(aInt32);
                            break;
                        }

                        Int32 aInt32Two = System.Runtime.InteropServices.Marshal.ReadInt32(thisDLLStruct.structPTR, structOffset);
                        RS.sv.Set(aInt32Two);
                        break;
                    case DLLStructItemType.INT64:
                        if (Params.Count == 3)
                        {
                            Int64 aInt64 = System.Runtime.InteropServices.Marshal.ReadInt64(thisDLLStruct.structPTR, structOffset + (iSize * iIndex));
                            RS.sv.Set(aInt64);
                            break;
                        }

                        Int64 aInt64Two = System.Runtime.InteropServices.Marshal.ReadInt64(thisDLLStruct.structPTR, structOffset);
                        RS.sv.Set(aInt64Two);
                        break;
                    case DLLStructItemType.UINT16:
                        if (Params.Count == 3)
                        {
                            // The signed read is reinterpreted as unsigned (-1 becomes 65535);
                            // formatting and parsing back gives the same number, so Set receives a
                            // UInt16.
                            UInt16 aInt16 = (UInt16)System.Runtime.InteropServices.Marshal.ReadInt16(thisDLLStruct.structPTR, structOffset + (iSize * iIndex));
                            RS.sv.Set(UInt16.Parse(String.Format("{0}", aInt16), System.Globalization.NumberStyles.None));
                            break;
                        }

                        UInt16 aUInt16Two = (UInt16)System.Runtime.InteropServices.Marshal.ReadInt16(thisDLLStruct.structPTR, structOffset);
                        RS.sv.Set(UInt16.Parse(String.Format("{0}", aUInt16Two), System.Globalization.NumberStyles.None));
                        break;
                    case DLLStructItemType.UINT32:
                        if (Params.Count == 3)
                        {
                            // Bits are reinterpreted the same way, so 0xFFFFFFFF comes back as
                            // 4294967295.
                            UInt32 aInt32 = (UInt32)System.Runtime.InteropServices.Marshal.ReadInt32(thisDLLStruct.structPTR, structOffset + (iSize * iIndex));
                            RS.sv.Set(UInt32.Parse(String.Format("{0}", aInt32), System.Globalization.NumberStyles.None));
                            break;
                        }

                        UInt32 aUInt32Two = (UInt32)System.Runtime.InteropServices.Marshal.ReadInt32(thisDLLStruct.structPTR, structOffset);
                        RS.sv.Set(UInt32.Parse(String.Format("{0}", aUInt32Two), System.Globalization.NumberStyles.None));
                        break;
                    case DLLStructItemType.UINT64:
                        if (Params.Count == 3)
                        {
                            // The cast from Int64 is unchecked by default, so an all-ones value
                            // comes back as 18446744073709551615.
                            UInt64 aInt64 = (UInt64)System.Runtime.InteropServices.Marshal.ReadInt64(thisDLLStruct.structPTR, structOffset + (iSize * iIndex));
                            RS.sv.Set(UInt64.Parse(String.Format("{0}", aInt64), System.Globalization.NumberStyles.None));
                            break;
                        }

                        UInt64 aUInt64Two = (UInt64)System.Runtime.InteropServices.Marshal.ReadInt64(thisDLLStruct.structPTR, structOffset);
                        RS.sv.Set(UInt64.Parse(String.Format("{0}", aUInt64Two), System.Globalization.NumberStyles.None));
                        break;
                    case DLLStructItemType.FLOAT:
                        if (Params.Count == 3)
                        {
                            // The four bytes are read as an integer and their bit pattern is
                            // reinterpreted as a float, so 0x3F800000 gives 1.0.
                            Int32 aFloat = System.Runtime.InteropServices.Marshal.ReadInt32(thisDLLStruct.structPTR, structOffset + (iSize * iIndex));
                            RS.sv.Set(BitConverter.ToSingle(BitConverter.GetBytes(aFloat), 0));
                            break;
                        }

                        Int32 aFloatTwo = System.Runtime.InteropServices.Marshal.ReadInt32(thisDLLStruct.structPTR, structOffset);
                        RS.sv.Set(BitConverter.ToSingle(BitConverter.GetBytes(aFloatTwo), 0));
                        break;
                    case DLLStructItemType.DOUBLE:
                        if (Params.Count == 3)
                        {
                            Int64 aDouble = System.Runtime.InteropServices.Marshal.ReadInt64(thisDLLStruct.structPTR, structOffset + (iSize * iIndex));
                            // The eight bytes are reinterpreted as an IEEE double, so
                            // 0x3FF0000000000000 gives 1.0.
                            RS.sv.Set(BitConverter.Int64BitsToDouble(aDouble));
                            break;
                        }

                        Int64 aDoubleTwo = System.Runtime.InteropServices.Marshal.ReadInt64(thisDLLStruct.structPTR, structOffset);
                        RS.sv.Set(BitConverter.Int64BitsToDouble(aDoubleTwo));
                        break;
                    case DLLStructItemType.POINTER:
                        if (Params.Count == 3)
                        {
                            // ReadIntPtr reads 4 or 8 bytes depending on the process's pointer
                            // size, and ToInt64 returns the address as a signed 64-bit number.
                            IntPtr aPointer = System.Runtime.InteropServices.Marshal.ReadIntPtr(thisDLLStruct.structPTR, structOffset + (iSize * iIndex));
                            RS.sv.Set(aPointer.ToInt64());
                            break;
                        }

                        IntPtr aPointerTwo = System.Runtime.InteropServices.Marshal.ReadIntPtr(thisDLLStruct.structPTR, structOffset);
                        RS.sv.Set(aPointerTwo.ToInt64());
                        break;
                    case DLLStructItemType.UPOINTER:
                        if (Params.Count == 3)
                        {
                            IntPtr aPointer = System.Runtime.InteropServices.Marshal.ReadIntPtr(thisDLLStruct.structPTR, structOffset + (iSize * iIndex));
                            // ToInt64 sign-extends, so on a 32-bit process the pointer is read as
                            // an unsigned 32-bit value before it is formatted.
                            RS.sv.Set(UInt64.Parse(String.Format("{0}", IntPtr.Size == 4 ? (uint)aPointer.ToInt32() : aPointer.ToInt64()), System.Globalization.NumberStyles.None));
                            break;
                        }

                        // On a 32-bit process, an address of 0x80000000 comes back as 2147483648
                        // here, where the POINTER case would give a negative number.
                        IntPtr aUPointerTwo = System.Runtime.InteropServices.Marshal.ReadIntPtr(thisDLLStruct.structPTR, structOffset);
                        RS.sv.Set(UInt64.Parse(String.Format("{0}", IntPtr.Size == 4 ? (uint)aUPointerTwo.ToInt32() : aUPointerTwo.ToInt64()), System.Globalization.NumberStyles.None));
                        break;
                    default:
                        // Item types without a case return without setting RS and without raising
                        // an error.
                        return;
                }

                // Each successful read ends here, so the error below is reached only when argument
                // 0 is not a DLLSTRUCT object.
                return;
            }

            // Reached when argument 0 is not an object, or is an object of another kind.
            mystack.CauseException(STACKErrors.OBJECT_NULL, ERROR_INTERPRETER.FunctionLogError(Name, "INVALID_PARAMETER"));
        }
    }
}
